/*
 * Links the language setting to LanguageManager. The stored int is cast to and from the Language
 * enum, and the options list ten language names in index order 0–9.
 */
using System;

public class LanguageHandler : ISettingHandler
{
    public SettingType Type => SettingType.语言;

    public bool CheckValue(int value)
    {
        return value is >= 0 and <= 9;
    }

    public string[] GetOptions()
    {
        return new[]
        {
            "English",
            "简体中文",
            "繁體中文",
            "Русский",
            "Français",
            "日本語",
            "한국인",
            "Deutsch",
            "Italiano",
            "español"
        };
    }

    public int GetValue(SettingManager.GameSettings settings)
    {
        // Reads the live language from LanguageManager and writes it back into settings first. The
        // returned index therefore follows the manager even if settings held an older value.
        settings.语言 = LanguageManager.Instance.currentLanguage;
        return (int)settings.语言;
    }

    public void SetValue(SettingManager.GameSettings settings, int value)
    {
        settings.语言 = (Language)value;
        LanguageManager.Instance?.SetLanguage(settings.语言);
    }
}
