/*
 * Checks and stores brightness as 0–100 in GameSettings. It has no option labels, so GetOptions
 * returns null, and SetValue only records the value and logs an error.
 */
using UnityEngine;

public class BrightnessHandler : ISettingHandler
{
    public SettingType Type => SettingType.亮度;

    public bool CheckValue(int value)
    {
        return value is >= 0 and <= 100;
    }

    public string[] GetOptions()
    {
        return null;
    }

    public int GetValue(SettingManager.GameSettings settings)
    {
        return settings.亮度;
    }

    public void SetValue(SettingManager.GameSettings settings, int value)
    {
        settings.亮度 = value;
        Debug.LogError("请在这里设置亮度");
    }
}
