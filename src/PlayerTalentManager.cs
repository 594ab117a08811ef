/*
 * Applies a chosen talent to a celestial. It records the talent, adds each stat modifier tagged
 * with the talent as its source, and instantiates, binds and starts each behavior effect prefab.
 * The started effects are kept so they can be stopped when this component is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 玩家天赋：记录已选天赋，应用属性修饰器并启动行为效果
/// </summary>
public class PlayerTalentManager : MonoBehaviour
{
    public List<TalentData> talents = new List<TalentData>();

    // 已启动的行为效果，离开游戏场景时停止（取消静态事件订阅）
    private readonly List<BehaviorEffect> effects = new List<BehaviorEffect>();

    private void OnDestroy()
    {
        foreach (BehaviorEffect effect in effects)
        {
            // Only effects whose objects are still active get StopEffect.
            if (effect != null && effect.gameObject.activeSelf)
            {
                effect.StopEffect();
            }
        }
    }

    public void ApplyTalent(CelestialController celestial, TalentData talent)
    {
        if (talent == null || celestial == null)
        {
            return;
        }
        talents.Add(talent);

        // 属性修饰器，来源为天赋
        if (talent.statModifiers != null)
        {
            foreach (StatModifier statModifier in talent.statModifiers)
            {
                StatModifier modifier = statModifier;
                modifier.source = talent;
                celestial.celestialStat.ApplyModifier(modifier);
            }
        }

        // 行为效果，放在场景根节点，不随玩家移动
        if (talent.behaviorEffects != null)
        {
            foreach (BehaviorEffect effectPrefab in talent.behaviorEffects)
            {
                if (effectPrefab == null)
                {
                    continue;
                }
                // Instantiated without a parent and outside the pool, so effects sit at the scene
                // root.
                BehaviorEffect effect = Instantiate(effectPrefab);
                effect.SetController(celestial);
                effect.gameObject.SetActive(true);
                effect.StartEffect();
                effects.Add(effect);
            }
        }
    }
}
