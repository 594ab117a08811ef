/*
 * Stores the quality index 0–3 and applies it with QualitySettings.SetQualityLevel, so index n
 * selects the project's nth quality level. The options are identifiers such as panel_setting_low
 * rather than display text.
 */
using UnityEngine;

public class QualityHandler : ISettingHandler
{
    public SettingType Type => SettingType.画质;

    public bool CheckValue(int value)
    {
        return value is >= 0 and <= 3;
    }

    public string[] GetOptions()
    {
        return new[]
        {
            "panel_setting_low",
            "panel_setting_medium",
            "panel_setting_high",
            "panel_setting_ultra"
        };
    }

    public int GetValue(SettingManager.GameSettings settings)
    {
        return settings.基础画质;
    }

    public void SetValue(SettingManager.GameSettings settings, int value)
    {
        settings.基础画质 = value;
        QualitySettings.SetQualityLevel(value);
    }
}
