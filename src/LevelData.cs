/*
 * Level configuration asset, created from the Config/LevelData asset menu. LevelManager indexes
 * levels by celestialType and follows nextLevelType to find the next one. It compares mass against
 * minMass for death and maxMass for level-up.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New LevelData", menuName = "Config/LevelData")]
public class LevelData : ScriptableObject
{
    public CelestialType celestialType;
    public CelestialType nextLevelType;
    public string levelName;
    public string nameKey;
    public Sprite icon;
    public int giveMass;
    public int defaultMass;
    public int minMass;
    public int maxMass;
    public int collisionLevel;
    public int gravityLevel;
    public int attack;
    [TextArea(3, 3)]
    public string levelUpContent;
    public string levelUpKey;
    [Header("默认预制体，如果有变体，优先使用变体")]
    public CelestialEntity entityPrefab;
    public CelestialEntity[] entityVariants;
    public TalentData[] talents;
}
