/*
 * Maps the anti-aliasing setting between a stored option index (0–3) and Unity's
 * QualitySettings.antiAliasing sample count. SettingManager checks the index with CheckValue
 * before calling SetValue, which stores the index and applies it at once.
 */
using UnityEngine;

/// <summary>
/// 抗锯齿处理器
/// </summary>
public class AntiAliasingHandler : ISettingHandler
{
    /// <summary>
    /// 获取当前处理的类型
    /// </summary>
    public SettingType Type => SettingType.抗锯齿;

    /// <summary>
    /// 判断指定的值是否合法
    /// </summary>
    public bool CheckValue(int value)
    {
        return value >= 0 && value <= 3;
    }

    /// <summary>
    /// 获取索引选项值
    /// </summary>
    /// <returns></returns>
    public string[] GetOptions()
    {
        return new[] { "OFF", "x2", "x4", "x8" };
    }

    /// <summary>
    /// 从配置信息中获取当前值
    /// </summary>
    public int GetValue(SettingManager.GameSettings settings)
    {
        return settings.抗锯齿;
    }

    /// <summary>
    /// 给配置信息中设置指定值
    /// </summary>
    public void SetValue(SettingManager.GameSettings settings, int value)
    {
        settings.抗锯齿 = value;

        // Each index maps to a sample count: 1→2, 2→4 and 3→8. Index 0 falls to the default branch
        // and sets 0, which turns multisampling off. The value kept in settings is the index, not
        // the sample count.
        switch (value)
        {
            case 1:
                QualitySettings.antiAliasing = 2;
                break;
            case 2:
                QualitySettings.antiAliasing = 4;
                break;
            case 3:
                QualitySettings.antiAliasing = 8;
                break;
            default:
                QualitySettings.antiAliasing = value;
                break;
        }
    }
}
