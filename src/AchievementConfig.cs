using System;
using UnityEngine;

/// <summary>
/// 成就配置
/// </summary>
[Serializable]
public class AchievementConfig
{
    public AchievementID achievementID;
    public string nameKey;
    public string descriptionKey;
    public bool ishidden;
    public Sprite sprite;
    public Sprite spriteAchieved;

    // 运行时由 AchievementManager 从 PlayerPrefs 读取
    [NonSerialized] public AchievementSaveData saveData;
}
