/*
 * Talent asset, created from the Config/TalentData menu, that bundles stat modifiers and behavior
 * effects with an optional branch level and a replacement entity.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New TalentData", menuName = "Config/TalentData")]
public class TalentData : ScriptableObject
{
    public string talentID;
    public string talentName;
    public string nameKey;
    public string contentKey;
    public TalentType talentType;
    public Sprite icon;
    public StatModifier[] statModifiers;
    public BehaviorEffect[] behaviorEffects;
    [Header("分支等级，创建对应的等级数据即可")]
    public LevelData overriddeLevelData;
    [Header("替换天体，当该天赋需要替换天体模型时，请在此设置")]
    public CelestialEntity overriddeEntity;
}
