/*
 * Checks and stores music volume as 0–100. It has no option labels, so GetOptions returns null,
 * and SetValue records and logs the value without changing any audio.
 */
using UnityEngine;

public class MusicVolumeHandler : ISettingHandler
{
    public SettingType Type => SettingType.音乐;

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
        return settings.音乐音量;
    }

    public void SetValue(SettingManager.GameSettings settings, int value)
    {
        settings.音乐音量 = value;
        Debug.LogError("将音乐的音量设置为指定值 = >> " + value);
    }
}
