/*
 * Option row that steps through text keys fetched from SettingManager for its setting type. The
 * stored value is an index into that list, and left/right input either clamps at the ends or
 * wraps, depending on allowLoop.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 设置选项--纯选项
/// </summary>
public class Panel_Setting_Option : Panel_Setting_UI
{
    [SerializeField] private bool allowLoop;//是否允许循环
    [SerializeField] private Image imageButtonLeft;
    [SerializeField] private Image imageButtonRight;
    [SerializeField] private LanguageText optionText;//选项文本
    private string[] options;//选项列
    //设置值改变时
    public override void OnValueChange(int newValue)
    {
        settingValue = newValue;
        if (options == null)
        {
            // Loaded on the first value change; ChangeValue relies on it, which holds because the
            // base OnEnable calls OnValueChange first.
            options = SettingManager.Instance.GetOptions(settingType);
        }
        string key = options[settingValue];
        optionText.SetTextKey(key);
        //禁止循环时，显示按钮可用性
        imageButtonRight.color = allowLoop ? Color.white : new Color(1, 1, 1, settingValue >= options.Length - 1 ? 0.5f : 1);
        imageButtonLeft.color = allowLoop ? Color.white : new Color(1, 1, 1, settingValue <= 0 ? 0.5f : 1);
    }
    /// <summary>
    /// 改变设置值
    /// </summary>
    /// <param name="change"></param>
    public override void ChangeValue(int change)
    {
        int temp;
        if (!allowLoop)
        {
            //禁止循环，限制选项范围
            temp = Mathf.Clamp(settingValue + change, 0, options.Length - 1);
            //不能循环下的边界值点击，提示
            if (temp == settingValue)
            {
                SoundManager.Instance.PlayOnClickInvalid();
                return;
            }
        }
        else
        {
            //允许循环，设置值无限循环
            temp = (settingValue + change + options.Length) % options.Length;
        }
        SoundManager.Instance.PlayOnClick(false);
        //设置值
        SettingManager.Instance.SetValue(settingType, temp);
    }
    /// <summary>
    /// 按钮点击
    /// </summary>
    /// <param name="change"></param>
    public void ButtonOption(int change)
    {
        ChangeValue(change);
    }
}
