// Stand-in for Unity: Application, Screen and the system language taken from the process culture.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>
        /// This stub returns a fixed string, whereas Unity returns the version set in the project's
        /// player settings.
        /// </summary>
        public static string version => "1.0.0";
        public static bool isPlaying => true;
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static string persistentDataPath { get; internal set; } = Path.Combine(Path.GetTempPath(), "unity-standin-data");
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        public static SystemLanguage systemLanguage
        {
            get
            {
                // Only nine language codes of the process UI culture are mapped here, and any
                // other, such as Portuguese, gives Unknown, whereas Unity reports such languages
                // by their own members.
                CultureInfo culture = CultureInfo.CurrentUICulture;
                switch (culture.TwoLetterISOLanguageName)
                {
                    case "en": return SystemLanguage.English;
                    case "zh":
                        return culture.Name.Contains("Hant") || culture.Name.EndsWith("TW") || culture.Name.EndsWith("HK")
                            ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                    case "ru": return SystemLanguage.Russian;
                    case "fr": return SystemLanguage.French;
                    case "ja": return SystemLanguage.Japanese;
                    case "ko": return SystemLanguage.Korean;
                    case "de": return SystemLanguage.German;
                    case "it": return SystemLanguage.Italian;
                    case "es": return SystemLanguage.Spanish;
                    default: return SystemLanguage.Unknown;
                }
            }
        }

        /// <summary>Ends the player program: the loop stops after this frame and the prefs are written.</summary>
        public static void Quit()
        {
            PlayerPrefs.Save();
            Engine.QuitRequested = true;
        }
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;
        public override string ToString() => $"{width} x {height} @ {refreshRate}Hz";
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;

        /// <summary>
        /// This stub always gives the same three 60 Hz modes, whereas Unity lists the modes the
        /// display supports.
        /// </summary>
        public static Resolution[] resolutions => new[]
        {
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 },
            new Resolution { width = 2560, height = 1440, refreshRate = 60 },
        };

        public static void SetResolution(int newWidth, int newHeight, bool full)
        {
            width = newWidth;
            height = newHeight;
            fullScreen = full;
        }

        internal static void ResetScreen()
        {
            width = 1920;
            height = 1080;
            fullScreen = true;
        }
    }
}
