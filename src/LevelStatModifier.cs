/*
 * Stat modifier data: ModifierType says how a value changes a stat. StatModifier bundles the
 * target stat, the value, the kind, a dedup id and a source object for bulk removal.
 */
using UnityEngine;

public enum ModifierType
{
    Add = 0,
    /// <summary>
    /// Alias of Add with the same underlying value, so both names serialize identically.
    /// </summary>
    Flat = Add,
    AddPercentage = 1,
    Percentage = AddPercentage,
    Multiply = 2,
    Override = 3
}

[System.Serializable]
public struct StatModifier
{
    [Tooltip("目标属性")]
    public StatType statType;
    [Tooltip("修改值")]
    public float value;
    [Tooltip("修改类型")]
    public ModifierType modifierType;
    [Tooltip("唯一标识符，用于去重")]
    public string id;
    [Tooltip("修饰器来源，用于批量移除")]
    public object source;

    public StatModifier(StatType statType, float value, 
        ModifierType modifierType, string id = null, object source = null)
    {
        this.statType = statType;
        this.value = value;
        this.modifierType = modifierType;
        this.id = id;
        this.source = source;
    }
}
