/*
 * Holds the achievement configs set on the prefab and pairs each with unlock state kept in
 * PlayerPrefs. Init gives every config a fresh save object and fills it from the stored JSON when
 * its key exists, so saveData is non-null after Init. Lookups scan the array in order. Unlocking
 * marks the config, stamps the current date and writes the whole save object back under the same
 * key.
 */
using System;
using UnityEngine;

/// <summary>
/// 成就管理：配置来自预制体，解锁状态保存在 PlayerPrefs
/// </summary>
public class AchievementManager : BaseSingleton<AchievementManager>
{
    [SerializeField] private AchievementConfig[] achievements;

    protected override void Init()
    {
        base.Init();
        if (achievements == null)
        {
            achievements = new AchievementConfig[0];
        }
        foreach (AchievementConfig config in achievements)
        {
            LoadSaveData(config);
        }
    }

    public AchievementConfig GetAchievement(AchievementID achievementID)
    {
        foreach (AchievementConfig config in achievements)
        {
            if (config.achievementID == achievementID)
            {
                return config;
            }
        }
        // An ID with no config returns null, so callers that read the result need that ID
        // configured.
        Debug.LogError("未配置成就: " + achievementID);
        return null;
    }

    public AchievementConfig[] GetAchievements()
    {
        return achievements;
    }

    public void UnlockAchievement(AchievementConfig config)
    {
        if (config == null)
        {
            return;
        }
        config.saveData.isAchieved = true;
        config.saveData.unlockDate = DateTime.Now.ToString("yyyy-MM-dd");
        PlayerPrefs.SetString(GetSaveKey(config.achievementID), JsonUtility.ToJson(config.saveData));
        PlayerPrefs.Save();
    }

    private void LoadSaveData(AchievementConfig config)
    {
        // Starting from a fresh object means a missing or unreadable entry leaves the achievement
        // locked with a null date.
        config.saveData = new AchievementSaveData();
        string key = GetSaveKey(config.achievementID);
        if (!PlayerPrefs.HasKey(key))
        {
            return;
        }
        try
        {
            JsonUtility.FromJsonOverwrite(PlayerPrefs.GetString(key), config.saveData);
        }
        catch (Exception e)
        {
            Debug.LogError($"成就存档读取失败 {key}: {e.Message}");
        }
    }

    /// <summary>
    /// The key uses the enum member name, so ACH_ATOM gives "achievement_ACH_ATOM" and renaming a
    /// member orphans its stored state.
    /// </summary>
    private static string GetSaveKey(AchievementID achievementID)
    {
        return "achievement_" + achievementID;
    }
}
