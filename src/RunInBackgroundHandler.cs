/*
 * Maps the run-in-background flag to 0/1 and applies it to Application.runInBackground. Every
 * value passes CheckValue, and any value other than 1 turns the flag off.
 */
using UnityEngine;

public class RunInBackgroundHandler : ISettingHandler
{
    public SettingType Type => SettingType.后台运行;

    public bool CheckValue(int value)
    {
        return true;
    }

    public string[] GetOptions()
    {
        return null;
    }

    public int GetValue(SettingManager.GameSettings settings)
    {
        return settings.后台运行 ? 1 : 0;
    }

    public void SetValue(SettingManager.GameSettings settings, int value)
    {
        settings.后台运行 = Application.runInBackground = value == 1;
    }
}
