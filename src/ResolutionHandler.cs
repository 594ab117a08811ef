/*
 * Offers screen resolutions as indexed options, built once in the constructor from a preset list
 * plus the wide resolutions reported by Screen.resolutions. Settings keep the width and height.
 * GetValue and SetValue convert between that size and an index into the sorted list, which is also
 * the order of the option labels.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 分辨率处理器
/// </summary>
public class ResolutionHandler : ISettingHandler
{
    private readonly List<Vector2Int> resolutions;
    /// <summary>
    /// 已经排序过后的分辨率值
    /// </summary>
    private readonly string[] options;

    /// <summary>
    /// 默认构造函数
    /// </summary>
    public ResolutionHandler()
    {
        resolutions = new List<Vector2Int>
        {
            new(3840, 2160),
            new(3440, 1440),
            new(2560, 1440),
            new(2560, 1080),
            new(1920, 1080),
            new(1440, 900),
            new(1366, 768),
            new(1280, 720),
        };

        foreach (Resolution resolution in Screen.resolutions)
        {
            Vector2Int resVec = new Vector2Int(resolution.width, resolution.height);

            // 过滤比例较小的分辨率项
            if ((resVec.x + 1f) / resVec.y > 1.6f && !resolutions.Contains(resVec))
            {
                resolutions.Add(resVec);
            }
        }

        // 排序，先按宽度再按高度降序
        resolutions = resolutions.OrderByDescending(r => r.x).ThenByDescending(r => r.y).ToList();

        // 赋值分辨率选项值
        options = new string[resolutions.Count];
        // Labels are built after sorting, so options[i] always describes resolutions[i] and the
        // index mapping in GetValue and SetValue stays consistent.
        for (int i = 0; i < options.Length; i++)
        {
            Vector2Int res = resolutions[i];
            options[i] = string.Format("{0} x {1}", res.x, res.y);
        }
    }

    /// <summary>
    /// 获取当前处理的类型
    /// </summary>
    public SettingType Type => SettingType.分辨率;

    /// <summary>
    /// 判断指定的值是否合法
    /// </summary>
    public bool CheckValue(int value)
    {
        return value >= 0 && value < resolutions.Count;
    }

    /// <summary>
    /// 获取索引选项值
    /// </summary>
    /// <returns></returns>
    public string[] GetOptions()
    {
        return options;
    }

    /// <summary>
    /// 从配置信息中获取当前值
    /// </summary>
    public int GetValue(SettingManager.GameSettings settings)
    {
        // An unknown stored resolution maps to index 0, which after the descending sort is the
        // largest resolution.
        return Mathf.Max(resolutions.IndexOf(settings.分辨率), 0);
    }

    /// <summary>
    /// 给配置信息中设置指定值
    /// </summary>
    public void SetValue(SettingManager.GameSettings settings, int value)
    {
        Vector2Int res = resolutions[value];
        settings.分辨率 = res;
        // The current fullscreen state is passed through unchanged; WindowedHandler is what
        // switches it.
        Screen.SetResolution(res.x, res.y, Screen.fullScreen);
    }
}
