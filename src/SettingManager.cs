/*
 * A singleton that owns the game settings as two GameSettings copies. archiveSettings is the saved
 * state, stored in PlayerPrefs as JSON, and currentSettings is the pending state edited through
 * SetValue. Each setting type has one ISettingHandler that checks an int, reads and writes its
 * field and applies the setting to the engine, so a change takes effect before it is saved. Init
 * registers the handlers, loads, then applies the archive. SaveSettings copies current into
 * archive and stores it, RestoreSettings rolls pending changes back through the handlers, and each
 * accepted SetValue raises onSettingChange.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 设置管理器
/// </summary>
public class SettingManager : BaseSingleton<SettingManager>
{
    /// <summary>
    /// 当配置发生改变的时候所要触发的事件
    /// </summary>
    public static event Action<SettingType, int> onSettingChange;
    
    /// <summary>
    /// 游戏配置信息，设置到具体的对象上
    /// </summary>
    [Serializable]
    public class GameSettings
    {
        public Vector2Int 分辨率 = new Vector2Int(1920, 1080);
        public int 刷新率 = 60;
        public bool 窗口化;
        public Language 语言 = Language.auto;

        /// <summary>
        /// 画质：0=低，1=中，2=高，3=最佳
        /// </summary>
        [Tooltip("画质：0=低，1=中，2=高，3=最佳")]
        public int 基础画质 = 3;

        /// <summary>
        /// 单位：0=公制，1=英制
        /// </summary>
        [Tooltip("单位：0=公制，1=英制")]
        public int 单位;

        public int 抗锯齿;
        public int 垂直同步 = 1;
        public bool 后台运行 = true;
        [Range(0, 100)] public int 亮度 = 50;
        [Range(0, 100)] public int 音量 = 50;

        public int 动态模糊;
        public int 水体效果 = 3;
        [Range(0, 100)] public int 音乐音量 = 50;

        /// <summary>
        /// A shallow MemberwiseClone is enough because every field is a value type or enum, so the
        /// copy shares no mutable state with its source.
        /// </summary>
        public GameSettings Clone()
        {
            return (GameSettings)MemberwiseClone();
        }

        /// <summary>
        /// Compares every field; needSave relies on this to detect pending changes.
        /// </summary>
        public bool Equals(GameSettings other)
        {
            if (other == null)
            {
                return false;
            }

            return 分辨率.Equals(other.分辨率) &&
                   刷新率 == other.刷新率 &&
                   窗口化 == other.窗口化 &&
                   语言 == other.语言 &&
                   单位 == other.单位 &&
                   基础画质 == other.基础画质 &&
                   抗锯齿 == other.抗锯齿 &&
                   垂直同步 == other.垂直同步 &&
                   后台运行 == other.后台运行 &&
                   亮度 == other.亮度 &&
                   音量 == other.音量 &&
                   水体效果 == other.水体效果 &&
                   动态模糊 == other.动态模糊 &&
                   音乐音量 == other.音乐音量;
        }
    }

    /// <summary>
    /// The saved state. SaveSettings and ResetToDefaults replace it with a new Clone rather than
    /// editing it in place.
    /// </summary>
    [SerializeField] private GameSettings archiveSettings;
    private GameSettings currentSettings = new GameSettings();
    /// <summary>
    /// Holds one handler per SettingType, keyed by the handler's own Type.
    /// </summary>
    private Dictionary<SettingType, ISettingHandler> handlers;

    /// <summary>
    /// 当前设置是否发生了变化
    /// </summary>
    public bool needSave => !archiveSettings.Equals(currentSettings);

    protected override void Init()
    {
        base.Init();
        // Handlers must be registered before LoadSettings runs. A missing or unreadable save calls
        // ResetToDefaults, which applies the settings through them; in that case the settings are
        // applied twice during Init.
        InitHandlers();
        LoadSettings();
        // 确保游戏启动时应用所有设置
        ApplyCurrentSettings();
    }

    /// <summary>
    /// 初始化额外处理器
    /// </summary>
    private void InitHandlers()
    {
        handlers = new Dictionary<SettingType, ISettingHandler>();

        // 注册默认处理器
        RegisterHandler(new ResolutionHandler());
        RegisterHandler(new RefreshRateHandler());
        RegisterHandler(new WindowedHandler());

        // 注册额外处理器
        RegisterHandler(new LanguageHandler());
        RegisterHandler(new UnitHandler());
        RegisterHandler(new QualityHandler());
        RegisterHandler(new AntiAliasingHandler());
        RegisterHandler(new VSyncHandler());
        RegisterHandler(new RunInBackgroundHandler());
        RegisterHandler(new BrightnessHandler());
        RegisterHandler(new SoundVolumeHandler());
        RegisterHandler(new MusicVolumeHandler());
    }

    /// <summary>
    /// 注册指定的配置处理器
    /// </summary>
    private void RegisterHandler(ISettingHandler handler)
    {
        // A second handler for a type that is already registered is ignored, so the first
        // registration wins.
        if (handler != null && !handlers.ContainsKey(handler.Type))
        {
            handlers[handler.Type] = handler;
        }
    }
    
    /// <summary>
    /// 应用当前设置 新游戏启动 / 初始化配置时触发
    /// </summary>
    private void ApplyCurrentSettings()
    {
        // Each value is read from the archive and written straight back, so the handler's engine
        // side effect runs even though the stored value does not change. These values do not go
        // through CheckValue.
        foreach (ISettingHandler handler in handlers.Values)
        {
            int targetValue = handler.GetValue(archiveSettings);

            // 强制应用当前值，确保游戏状态一致
            handler.SetValue(archiveSettings, targetValue);
        }
    }

    /// <summary>
    /// 加载游戏设置项
    /// </summary>
    public void LoadSettings()
    {
        if (PlayerPrefs.HasKey("GameSettings"))
        {
            try
            {
                if (archiveSettings == null)
                {
                    archiveSettings = new GameSettings();
                }

                // FromJsonOverwrite fills the existing archive object, so fields missing from the
                // saved JSON keep their current values.
                JsonUtility.FromJsonOverwrite(PlayerPrefs.GetString("GameSettings"), archiveSettings);
                // currentSettings starts as an independent copy, so needSave is false right after
                // loading.
                currentSettings = archiveSettings.Clone();
                Debug.Log("设置加载成功");
            }
            catch (Exception e)
            {
                Debug.LogError($"设置加载失败: {e.Message}");
                // A save that cannot be parsed is replaced by the defaults, which are also written
                // back to PlayerPrefs.
                ResetToDefaults();
            }
        }
        else
        {
            Debug.Log("未找到保存的设置，使用默认值");
            ResetToDefaults();
        }
    }

    /// <summary>
    /// 统一的保存游戏配置方法
    /// </summary>
    public void SaveSettings()
    {
        try
        {
            // After this copy, archive equals current, so needSave becomes false.
            archiveSettings = currentSettings.Clone();

            string json = JsonUtility.ToJson(archiveSettings);
            PlayerPrefs.SetString("GameSettings", json);
            PlayerPrefs.Save();

            Debug.Log("设置保存成功");
        }
        catch (Exception e)
        {
            Debug.LogError($"设置保存失败: {e.Message}");
        }
    }

    /// <summary>
    /// 获取指定配置类型的选项值
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public string[] GetOptions(SettingType type)
    {
        // Returns null both for an unknown type and for handlers that have no option list.
        if (handlers.TryGetValue(type, out ISettingHandler handler))
        {
            return handler.GetOptions();
        }

        Debug.LogError($"GetOptions() 未获取到指定的 handler: {type.ToString()}");
        return null;
    }


    /// <summary>
    /// 获取指定配置类型的数值
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public int GetValue(SettingType type)
    {
        if (handlers.TryGetValue(type, out ISettingHandler handler))
        {
            // Values are read from the pending settings, so the UI shows unsaved changes.
            return handler.GetValue(currentSettings);
        }

        Debug.LogError($"GetValue() 未获取到指定的 handler: {type.ToString()}");
        return 0;
    }


    /// <summary>
    /// 设置临时的配置值
    /// </summary>
    /// <param name="type"></param>
    /// <param name="value"></param>
    public void SetValue(SettingType type, int value)
    {
        Debug.LogError("设置值");
        // 1、检查
        if (handlers.TryGetValue(type, out ISettingHandler handler))
        {
            // A rejected value leaves the settings and the engine unchanged and raises no event.
            if (!handler.CheckValue(value))
            {
                Debug.LogError($"设置值验证失败: {type}, 值: {value}");
                return;
            }

            // 2、由对应类型的处理器进行临时值设置
            handler.SetValue(currentSettings, value);
            // By this point the handler has written currentSettings and applied the change. The
            // event carries the raw int, for example a list index for resolution rather than a
            // pixel size.
            onSettingChange?.Invoke(type, value);
            Debug.Log($"设置挂起值: {type} = {value}");
            return;
        }

        Debug.LogError($"SetTempValue() 未获取到指定的 handler settingType =>> {type.ToString()}");
    }
    
    /// <summary>
    /// 重置所有设置为默认值
    /// </summary>
    public void ResetToDefaults()
    {
        // Both copies start from fresh defaults and are applied, then saved so that PlayerPrefs
        // holds the defaults too.
        GameSettings defaultSettings = new GameSettings();
        archiveSettings = defaultSettings.Clone();
        currentSettings = defaultSettings.Clone();
        ApplyCurrentSettings();
        SaveSettings();
        Debug.Log("所有设置已重置为默认值");
    }

    /// <summary>
    /// 还原游戏设置
    /// </summary>
    public void RestoreSettings()
    {
        // There is nothing to undo when the archive and current settings already match.
        if (!needSave)
        {
            Debug.Log("没有修改项目");
            return;
        }

        // Only settings whose archived value differs are set again. They go through SetValue, so
        // each rollback is checked, applied to the engine again and raises onSettingChange. For
        // index-based handlers the comparison is between indices.
        foreach (ISettingHandler handler in handlers.Values)
        {
            int archiveValue = handler.GetValue(archiveSettings);
            int currentValue = handler.GetValue(currentSettings);
            if (archiveValue != currentValue)
            {
                SetValue(handler.Type, archiveValue);
            }
        }

        Debug.Log($"所有临时设置已撤销");
    }
}
