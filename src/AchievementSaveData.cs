using System;

/// <summary>
/// 成就存档数据
/// </summary>
[Serializable]
public class AchievementSaveData
{
    public bool isAchieved;
    public string unlockDate;
}
