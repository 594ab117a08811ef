using UnityEngine;

/// <summary>
/// 全屏、窗口化设置
/// </summary>
public class WindowedHandler : ISettingHandler
{
    /// <summary>
    /// 获取当前处理的类型
    /// </summary>
    public SettingType Type => SettingType.窗口化;

    /// <summary>
    /// 判断指定的值是否合法
    /// </summary>
    public bool CheckValue(int value)
    {
        // 全屏 一定是属于合法值
        return true;
    }

    /// <summary>
    /// 获取索引选项值
    /// </summary>
    /// <returns></returns>
    public string[] GetOptions()
    {
        return null;
    }

    /// <summary>
    /// 从配置信息中获取当前值
    /// </summary>
    public int GetValue(SettingManager.GameSettings settings)
    {
        // 如果是窗口化的 则返回 1 ，否则返回 0
        return !settings.窗口化 ? 0 : 1;
    }

    /// <summary>
    /// 给配置信息中设置指定值
    /// </summary>
    public void SetValue(SettingManager.GameSettings settings, int value)
    {
        // 如果是窗口化模式，该值为 1 ，否则为 0
        settings.窗口化 = value == 1;
        Screen.fullScreen = value == 0;
    }
}
