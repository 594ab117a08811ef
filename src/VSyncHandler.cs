using UnityEngine;

/// <summary>
/// 垂直同步
/// </summary>
public class VSyncHandler : ISettingHandler
{
    /// <summary>
    /// 获取当前处理的类型
    /// </summary>
    public SettingType Type => SettingType.垂直同步;

    /// <summary>
    /// 判断指定的值是否合法
    /// </summary>
    public bool CheckValue(int value)
    {
        return value is >= 0 and < 2;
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
        return settings.垂直同步;
    }

    /// <summary>
    /// 给配置信息中设置指定值
    /// </summary>
    public void SetValue(SettingManager.GameSettings settings, int value)
    {
        settings.垂直同步 = value;
        QualitySettings.vSyncCount = value;
    }
}
