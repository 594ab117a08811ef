/*
 * On/off setting row stored as 0 or 1. ChangeValue clamps rather than flips, so a positive step
 * only turns it on and a negative step only turns it off, with the invalid sound when it is
 * already there. The view shows one image and hides the other.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 设置选项--开关
/// </summary>
public class Panel_Setting_Toggle : Panel_Setting_UI
{
    [SerializeField] private Image imageOFF;
    [SerializeField] private Image imageON;
    //设置值改变
    public override void OnValueChange(int newValue)
    {
        settingValue = newValue;
        //显示选项
        bool isON = settingValue == 1;
        imageON.color = isON ? Color.white : Color.clear;
        imageOFF.color = isON ? Color.clear : Color.white;
    }
    //改变设置值
    public override void ChangeValue(int change)
    {
        //开关，0->1
        int temp = Mathf.Clamp(settingValue + change, 0, 1);
        //已经到顶了，不能再变化
        if (temp == settingValue)
        {
            SoundManager.Instance.PlayOnClickInvalid();
            return;
        }
        //正常值变化
        SoundManager.Instance.PlayOnClick(false);
        //设置新值
        SettingManager.Instance.SetValue(settingType, temp);
    }
    //按钮点击
    public void ButtonToggle(int change)
    {
        ChangeValue(change);
    }
}
