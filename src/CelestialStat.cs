/*
 * Holds base values for six stats and derives their current values from modifiers grouped by
 * StatType. Each add, remove or clear call edits the per-type lists and the set of named ids, then
 * recomputes every current value and raises onStatChange. Modifiers that have an id are unique by
 * that id unless replace is used; modifiers without an id can stack freely. Awake has to run
 * before any modifier call, because it creates the per-type lists that the other methods index by
 * StatType.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// 天体属性系统
public class CelestialStat : MonoBehaviour
{
    [Header("基础属性")]
    public float baseMass = 1f;
    public float baseGravityRadius = 1f;
    public float baseMoveSpeed = 1f;
    public float baseDamage = 1f;
    public float baseDefense = 1f;
    public float baseHarvest = 1f;

    public float currentMass;           // 当前质量
    public float currentGravityRadius;  // 当前引力范围
    public float currentMoveSpeed;      // 当前移动速度
    public float currentDamage;         // 当前伤害
    public float currentDefense;        // 当前防御
    public float currentHarvest;        // 当前收获

    // 属性修饰器列表，按类型分组
    private Dictionary<StatType, List<StatModifier>> modifiers = new Dictionary<StatType, List<StatModifier>>();

    // 用于记录已应用的修饰器ID，避免重复应用
    private HashSet<string> appliedModifierIds = new HashSet<string>();

    // 属性改变事件
    public Action onStatChange;

    private void Awake()
    {
        InitStats();
    }

    // 初始化属性
    private void InitStats()
    {
        // 初始化修饰器列表
        foreach (StatType statType in Enum.GetValues(typeof(StatType)))
        {
            modifiers[statType] = new List<StatModifier>();
        }

        // 计算初始属性值
        RecalculateStats();
    }

    // 添加属性修饰器
    public void ApplyModifier(StatModifier modifier, bool replace = false)
    {
        // 如果是具名修饰器，检查是否已存在相同ID
        if (!string.IsNullOrEmpty(modifier.id) && appliedModifierIds.Contains(modifier.id))
        {
            // With replace, the old modifier is removed first, which itself recalculates, then the
            // new one is added and its id goes back into the set.
            if (replace)
            {
                // 移除已有的同ID修饰器
                RemoveModifier(modifier.id);
            }
            else
            {
                // 跳过重复添加
                Debug.LogWarning($"修饰器ID重复: {modifier.id}，已跳过添加");
                return;
            }
        }

        modifiers[modifier.statType].Add(modifier);

        // 记录具名修饰器ID
        if (!string.IsNullOrEmpty(modifier.id))
        {
            // Null or empty ids are not tracked, so unnamed modifiers can be added any number of
            // times.
            appliedModifierIds.Add(modifier.id);
        }

        // 重新计算属性
        RecalculateStats();
    }

    // 移除指定ID的修饰器
    public void RemoveModifier(string modifierId)
    {
        if (string.IsNullOrEmpty(modifierId))
        {
            return;
        }

        bool removed = false;
        foreach (var statTypeList in modifiers.Values)
        {
            // Breaks at the first match in each list, so at most one modifier with this id is
            // removed per stat type, though the lists of every other type are still searched.
            for (int i = statTypeList.Count - 1; i >= 0; i--)
            {
                if (statTypeList[i].id == modifierId)
                {
                    statTypeList.RemoveAt(i);
                    removed = true;
                    break;
                }
            }
        }

        if (removed)
        {
            // The id leaves the set, and stats are recalculated, only when at least one list
            // actually lost a match.
            appliedModifierIds.Remove(modifierId);
            RecalculateStats();
        }
    }

    // 移除指定来源的所有修饰器
    public void RemoveModifiersBySource(object source)
    {
        bool hasChanged = false;

        foreach (var statTypeList in modifiers.Values)
        {
            // 从后向前遍历，方便删除
            for (int i = statTypeList.Count - 1; i >= 0; i--)
            {
                // Sources compare by reference, so only modifiers holding the very same object are
                // removed.
                if (statTypeList[i].source == source)
                {
                    // 如果是带ID的修饰器，同时从ID集合中移除
                    if (!string.IsNullOrEmpty(statTypeList[i].id))
                    {
                        appliedModifierIds.Remove(statTypeList[i].id);
                    }

                    statTypeList.RemoveAt(i);
                    hasChanged = true;
                }
            }
        }

        if (hasChanged)
        {
            RecalculateStats();
        }
    }

    // 清除所有属性修饰器
    public void ClearAllModifiers()
    {
        foreach (var statTypeList in modifiers.Values)
        {
            statTypeList.Clear();
        }

        // 清除已应用的修饰器ID集合
        appliedModifierIds.Clear();

        // Recalculates even when nothing was stored, so onStatChange fires on every clear.
        RecalculateStats();
    }

    // 重新计算所有属性
    public void RecalculateStats()
    {
        // 计算最终属性值（基础值 + 所有修饰器）
        currentMass = CalculateFinalValue(StatType.Mass, baseMass);
        currentGravityRadius = CalculateFinalValue(StatType.GravityRadius, baseGravityRadius);
        currentMoveSpeed = CalculateFinalValue(StatType.MoveSpeed, baseMoveSpeed);
        currentDamage = CalculateFinalValue(StatType.Damage, baseDamage);
        currentDefense = CalculateFinalValue(StatType.Defense, baseDefense);
        currentHarvest = CalculateFinalValue(StatType.Harvest, baseHarvest);

        // 触发属性改变事件
        onStatChange?.Invoke();
    }

    // 计算最终属性值
    private float CalculateFinalValue(StatType statType, float baseValue)
    {
        // With no modifiers the base value is returned unclamped; once any modifier exists the
        // result is clamped to zero or more.
        List<StatModifier> mods = modifiers[statType];
        if (mods.Count == 0)
        {
            return baseValue;
        }

        float addValue = 0f;
        float percentAdd = 0f;
        float percentMult = 1f;
        // -1 marks no override; only positive override values take effect, and the largest one
        // wins.
        float overrideValue = -1f;

        foreach (StatModifier mod in mods)
        {
            switch (mod.modifierType)
            {
                case ModifierType.Add:
                    addValue += mod.value;
                    break;

                case ModifierType.AddPercentage:
                    percentAdd += mod.value;
                    break;

                case ModifierType.Multiply:
                    // Multiply values compound rather than add: 0.5 and 0.2 give 1.5 × 1.2 = 1.8.
                    percentMult *= (1f + mod.value);
                    break;

                case ModifierType.Override:
                    if (mod.value > overrideValue)
                    {
                        overrideValue = mod.value;
                    }
                    break;
            }
        }

        // 1. 先计算百分比加成
        float finalValue = baseValue;
        if (percentAdd != 0)
        {
            // AddPercentage values are summed and read as percent: 20 and 30 give ×1.5.
            finalValue *= (1f + percentAdd / 100f);
        }

        // 2. 再计算倍率
        finalValue *= percentMult;

        // 3. 然后处理覆盖值
        if (overrideValue > 0)
        {
            // An override replaces everything computed so far, but Add values still apply after
            // it: override 10 with +2 gives 12.
            finalValue = overrideValue;
        }

        // 4. 最后添加固定值加成
        finalValue += addValue;

        // Worked example: base 10 with +50%, Multiply 0.2 and Add 3 gives 10 × 1.5 × 1.2 + 3 = 21;
        // a negative result becomes 0.
        return Mathf.Max(0, finalValue);
    }

    // 获取修饰器优先级（数值越小优先级越高）
    private int GetModifierPriority(ModifierType type)
    {
        switch (type)
        {
            case ModifierType.Override: return 0;
            case ModifierType.AddPercentage: return 1;
            case ModifierType.Multiply: return 2;
            case ModifierType.Add: return 3;
            default: return 4;
        }
    }

    // 打印当前属性（调试用）
    public void PrintCurrentStats()
    {
        Debug.Log($"质量: {currentMass}, 引力范围: {currentGravityRadius}, 移动速度: {currentMoveSpeed}");
        Debug.Log($"伤害: {currentDamage}, 防御: {currentDefense}, 收获: {currentHarvest}");
    }
}
