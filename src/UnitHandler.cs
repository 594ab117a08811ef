/*
 * Stores the unit system, 0 for metric and 1 for imperial, with options given as identifiers such
 * as panel_setting_unit_metric. SetValue only records the choice and logs an error; it applies no
 * conversion itself.
 */
using UnityEngine;

public class UnitHandler : ISettingHandler
{
    public SettingType Type => SettingType.单位;

    public bool CheckValue(int value)
    {
        return value is >= 0 and <= 1;
    }

    public string[] GetOptions()
    {
        return new[]
        {
            "panel_setting_unit_metric",
            "panel_setting_unit_english"
        };
    }

    public int GetValue(SettingManager.GameSettings settings)
    {
        return settings.单位;
    }

    public void SetValue(SettingManager.GameSettings settings, int value)
    {
        settings.单位 = value;
        Debug.LogError("单位管理器中加入单位的换算值，主要是速度~!!!!!");
    }
}
