/*
 * Scene singleton that indexes the serialized level assets by celestial type and answers level-up
 * and death checks from their mass bounds. It also relays level-up notifications as events, two of
 * which fire only for the player's celestial.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelManager : SceneSingleton<LevelManager>
{
    [SerializeField] private LevelData[] levels;

    private Dictionary<CelestialType, LevelData> levelsByType;

    public event System.Action<LevelData, LevelData> onPlayerTriggerLevelUp;
    public event System.Action<LevelData, LevelData> onPlayerLevelUpCompleted;
    public event System.Action<CelestialController, LevelData, LevelData> onLevelUpAvailable;

    protected override void Init()
    {
        base.Init();
        InitLevelData();
    }

    private void InitLevelData()
    {
        // Built in Init, so lookups before Init would hit a null dictionary. If two assets share a
        // celestialType, the later one in the array wins.
        levelsByType = new Dictionary<CelestialType, LevelData>();
        foreach (var level in levels)
        {
            levelsByType[level.celestialType] = level;
        }
    }

    public LevelData GetLevel(CelestialType type)
    {
        if (!levelsByType.ContainsKey(type))
        {
            return null;
        }
        return levelsByType[type];
    }

    public LevelData GetNextLevel(LevelData currentLevel)
    {
        // A level whose next type is 星系 is treated as final, so no next level is returned.
        if (currentLevel == null || currentLevel.nextLevelType == CelestialType.星系)
        {
            return null;
        }
        return GetLevel(currentLevel.nextLevelType);
    }

    public bool CanLevelUp(LevelData currentLevel, float currentMass)
    {
        if (currentLevel == null)
        {
            return false;
        }
        var nextLevel = GetNextLevel(currentLevel);
        // Needs a next level and a mass at or above maxMass: with maxMass 100, mass 100 passes and
        // 99.9 does not.
        return nextLevel != null && currentMass >= currentLevel.maxMass;
    }

    public bool CheckDeath(LevelData currentLevel, float currentMass)
    {
        // Strictly below minMass: a mass equal to minMass survives, and a null level never dies.
        return currentLevel != null && currentMass < currentLevel.minMass;
    }

    public void TriggerLevelUp(CelestialController celestial, LevelData oldLevel, LevelData newLevel)
    {
        if (celestial.isPlayer)
        {
            onPlayerTriggerLevelUp?.Invoke(oldLevel, newLevel);
        }
    }

    public void TriggerLevelUpAvailable(CelestialController celestial, LevelData oldLevel, LevelData newLevel)
    {
        onLevelUpAvailable?.Invoke(celestial, oldLevel, newLevel);
    }

    public void LevelUpCompleted(CelestialController celestial, LevelData oldLevel, LevelData newLevel)
    {
        if (celestial.isPlayer)
        {
            onPlayerLevelUpCompleted?.Invoke(oldLevel, newLevel);
        }
    }
}
