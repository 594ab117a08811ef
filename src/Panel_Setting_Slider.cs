/*
 * Setting row backed by a 0 to 100 slider. Arrow input steps by 10 and is clamped, and dragging
 * the slider sets the rounded value. Both go through SettingManager, whose change event comes back
 * to OnValueChange to update the view.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 设置选项--滑动条
/// </summary>
public class Panel_Setting_Slider : Panel_Setting_UI
{
    [SerializeField] private Image imageButtonLeft;
    [SerializeField] private Image imageButtonRight;
    [SerializeField] private Slider slider;
    //设置值改变
    public override void OnValueChange(int newValue)
    {
        settingValue = newValue;
        //设置滑动条(无事件改变滑动条)
        slider.SetValueWithoutNotify(settingValue);
        //显示按钮可用性
        imageButtonRight.color = new Color(1, 1, 1, settingValue >= 100 ? 0.5f : 1);
        imageButtonLeft.color = new Color(1, 1, 1, settingValue <= 0 ? 0.5f : 1);
    }
    //改变设置值
    public override void ChangeValue(int change)
    {
        // Value 95 plus one step clamps to 100; at 100 the value stays and the invalid sound
        // plays.
        int temp = Mathf.Clamp(settingValue + change * 10, 0, 100);
        //边界点击提示
        if (temp == settingValue)
        {
            SoundManager.Instance.PlayOnClickInvalid();
            return;
        }
        SoundManager.Instance.PlayOnClick(false);
        //设置值
        SettingManager.Instance.SetValue(settingType, temp);
    }
    //按钮点击
    public void ButtonSlider(int change)
    {
        ChangeValue(change);
    }
    /// <summary>
    /// 当滑动条改变时
    /// </summary>
    /// <param name="sliderValue"></param>
    public void OnSliderChange(float sliderValue)
    {
        SettingManager.Instance.SetValue(settingType, Mathf.RoundToInt(sliderValue));
    }
}
