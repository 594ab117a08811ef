using UnityEngine;

/// <summary>
/// 设置选项的基类
/// </summary>
public abstract class Panel_Setting_UI : MonoBehaviour
{
    public UIFocus focus;//焦点
    public SettingType settingType;//选项类型
    public int settingValue;//选项当前值
    private void OnEnable()
    {
        //订阅设置改变事件
        SettingManager.onSettingChange += OnSettingChange;
        //检查当前值
        settingValue = SettingManager.Instance.GetValue(settingType);
        OnValueChange(settingValue);
    }
    private void OnDisable()
    {
        //取消订阅设置改变事件
        SettingManager.onSettingChange -= OnSettingChange;
    }
    /// <summary>
    /// 当设置改变
    /// </summary>
    /// <param name="settingType"></param>
    /// <param name="settingValue"></param>
    private void OnSettingChange(SettingType settingType, int settingValue)
    {
        if (settingType == this.settingType)
        {
            OnValueChange(settingValue);
        }
    }
    /// <summary>
    /// 设置值改变时
    /// </summary>
    /// <param name="newValue"></param>
    public abstract void OnValueChange(int newValue);
    /// <summary>
    /// 改变设置值
    /// </summary>
    /// <param name="change"></param>
    public abstract void ChangeValue(int change);
}
