/*
 * Offers refresh rates as indexed options. The constructor merges a preset list with the rates
 * reported by Screen.resolutions, drops duplicates, sorts the result in ascending order and builds
 * labels such as "60 HZ". Settings store the rate in Hz, while the UI works with the index into
 * the sorted list.
 */
using System.Collections.Generic;
using UnityEngine;

public class RefreshRateHandler : ISettingHandler
{
    private readonly List<int> refreshRates;

    private readonly string[] options;

    public RefreshRateHandler()
    {
        refreshRates = new List<int>
        {
            59,
            60,
            75,
            90,
            120,
            144
        };

        foreach (Resolution resolution in Screen.resolutions)
        {
            if (!refreshRates.Contains(resolution.refreshRate))
            {
                refreshRates.Add(resolution.refreshRate);
            }
        }

        refreshRates.Sort();

        options = new string[refreshRates.Count];
        for (int i = 0; i < options.Length; i++)
        {
            options[i] = refreshRates[i] + " HZ";
        }
    }

    public SettingType Type => SettingType.刷新率;

    public bool CheckValue(int value)
    {
        return value >= 0 && value < options.Length;
    }

    public string[] GetOptions()
    {
        return options;
    }

    public int GetValue(SettingManager.GameSettings settings)
    {
        // A stored rate that is not in the list gives IndexOf -1, which is raised to 0, the lowest
        // rate.
        int index = refreshRates.IndexOf(settings.刷新率);
        return Mathf.Max(0, index);
    }

    public void SetValue(SettingManager.GameSettings settings, int value)
    {
        // The index is turned back into Hz. With the list [59, 60, 75, 90, 120, 144], value 1
        // stores 60 and sets the target frame rate to 60.
        Application.targetFrameRate = settings.刷新率 = refreshRates[value];
    }
}
