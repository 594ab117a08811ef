/*
 * Stores the master volume as 0–100 and applies it to AudioListener.volume scaled to 0–1, so 50
 * becomes 0.5. It has no option labels, so GetOptions returns null.
 */
using UnityEngine;

public class SoundVolumeHandler : ISettingHandler
{
    public SettingType Type => SettingType.音量;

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
        return settings.音量;
    }

    public void SetValue(SettingManager.GameSettings settings, int value)
    {
        settings.音量 = value;
        AudioListener.volume = value * 0.01f;
    }
}
