/*
 * A singleton that survives scene loads and holds the active language plus a key-to-text table
 * loaded from a JSON file named after that language. On Init it restores the language saved in
 * PlayerPrefs, or picks one from the system language. Every language change goes through
 * SetLanguage, which reloads the table, refreshes each keyed LanguageText in the scene and saves
 * the choice. Callers look up strings through GetText, which returns the key itself when no text
 * is found.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class LanguageManager : BaseSingleton<LanguageManager>
{
    [SerializeField] private bool fromResources = true;
    public Language currentLanguage;
    public Dictionary<string, string> Texts = new Dictionary<string, string>();

    protected override void Init()
    {
        base.Init();
        DontDestroyOnLoad(gameObject);

        // The saved value is ignored if it is auto or outside 0..Language.es. In that case the
        // system language decides.
        Language defaultLanguage = (Language)PlayerPrefs.GetInt("currentLanguage", (int)Language.auto);
        if (defaultLanguage != Language.auto && defaultLanguage >= 0 && defaultLanguage <= Language.es)
        {
            SetLanguage(defaultLanguage);
        }
        else
        {
            switch (Application.systemLanguage)
            {
                case SystemLanguage.English:
                    SetLanguage(Language.en);
                    break;
                case SystemLanguage.ChineseSimplified:
                case SystemLanguage.Chinese:
                    SetLanguage(Language.zh_CN);
                    break;
                case SystemLanguage.ChineseTraditional:
                    SetLanguage(Language.zh_TW);
                    break;
                case SystemLanguage.Russian:
                    SetLanguage(Language.ro);
                    break;
                case SystemLanguage.French:
                    SetLanguage(Language.fr);
                    break;
                case SystemLanguage.Japanese:
                    SetLanguage(Language.jp);
                    break;
                case SystemLanguage.Korean:
                    SetLanguage(Language.kr);
                    break;
                case SystemLanguage.German:
                    SetLanguage(Language.gm);
                    break;
                case SystemLanguage.Italian:
                    SetLanguage(Language.it);
                    break;
                case SystemLanguage.Spanish:
                    SetLanguage(Language.es);
                    break;
                // Any system language not listed here falls back to English.
                default:
                    SetLanguage(Language.en);
                    break;
            }
        }
    }

    /// <summary>
    /// The file name comes from the enum name of currentLanguage, so the asset for each Language
    /// value must have exactly that name.
    /// </summary>
    private void LoadLanguages()
    {
        string jsonStr;

        if (fromResources)
        {
            Debug.LogError("当前语言文件来自于 Resources，请修改为 StreamingAssets");
            TextAsset ta = Resources.Load<TextAsset>($"Language/{currentLanguage}");
            if (ta == null)
            {
                Debug.LogError("LanguageManager.LoadLanguages.text = null");
                return;
            }

            jsonStr = ta.text;
        }
        else
        {
            // Reads Language/<name>.json under StreamingAssets. If the file is missing,
            // File.ReadAllText throws instead of the error being logged.
            jsonStr = File.ReadAllText(Application.streamingAssetsPath + "/Language/" + currentLanguage.ToString() + ".json");
        }

        JsonData jsonData = JsonMapper.ToObject(jsonStr);
        // Each top-level key is copied as a string into Texts and overwrites any entry with the
        // same key.
        foreach (string key in jsonData.Keys)
        {
            Texts[key] = jsonData[key].ToString();
        }
    }

    /// <summary>
    ///     是否标记过语言选择（每次首次运行游戏的时候 自动设置语言）
    /// </summary>
    public bool isSetLanguage
    {
        get => PlayerPrefs.HasKey("isSetLanguage");
        // The assigned value is not used: any assignment stores 1, and only the presence of the
        // key is read back.
        set
        {
            PlayerPrefs.SetInt("isSetLanguage", 1);
            PlayerPrefs.Save();
        }
    }

    public void SetLanguage(Language language)
    {
        currentLanguage = language;
        LoadLanguages();

        // Only LanguageText components that have a key are refreshed. FindObjectsOfType returns
        // only active objects in loaded scenes.
        LanguageText[] languageTexts = Object.FindObjectsOfType<LanguageText>();
        if (languageTexts != null)
        {
            foreach (LanguageText text in languageTexts)
            {
                if (!string.IsNullOrEmpty(text.textKey))
                {
                    text.RefreshText();
                }
            }
        }

        // The choice is saved after loading, so the next Init restores it.
        PlayerPrefs.SetInt("currentLanguage", (int)language);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Writes looked-up text to a UI Text. It logs and leaves the Text unchanged when the key is
    /// empty or the lookup returns an empty string.
    /// </summary>
    public void SetText(Text text, string textKey)
    {
        if (string.IsNullOrEmpty(textKey))
        {
            Debug.LogError("UILanguageSwitch 没有正确指定语言的文本Key textKey = NULL");
            return;
        }

        string languageText = GetText(textKey);
        if (string.IsNullOrEmpty(languageText))
        {
            Debug.LogError($"UILanguageSwitch 没有成功获取指定语言的文本内容 textKey = {textKey}");
            return;
        }

        text.text = languageText;
    }

    /// <summary>
    /// A missing key is logged and returned as-is, so a caller shows the raw key instead of
    /// nothing.
    /// </summary>
    public string GetText(string textKey)
    {
        if (Texts.ContainsKey(textKey))
        {
            return Texts[textKey];
        }

        Debug.LogError($"未配置对应的语言文本 textKey = {textKey}");
        return textKey;
    }
}
