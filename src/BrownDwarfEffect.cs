/*
 * Applies the inspector-set stat modifier to the controller's stats while active, tagging it with
 * this component as source so StopEffect removes exactly what it added. The effect ends when the
 * player levels up from CelestialType.矮星.
 */
using UnityEngine;

/// <summary>
/// 棕矮星效果
/// </summary>
public class BrownDwarfEffect : BehaviorEffect
{
    public StatModifier statModifier;
    public override void StartEffect()
    {
        statModifier.source = this;
        controller.celestialStat.ApplyModifier(statModifier, false);
        LevelManager.Instance.onPlayerTriggerLevelUp += OnPlayerLevelUp;
    }

    public override void StopEffect()
    {
        controller.celestialStat.RemoveModifiersBySource(this);
        if (LevelManager.HasInstance)
        {
            LevelManager.Instance.onPlayerTriggerLevelUp -= OnPlayerLevelUp;
        }
        gameObject.SetActive(false);
    }
    private void OnPlayerLevelUp(LevelData oldLevel, LevelData newLevel)
    {
        if (oldLevel.celestialType == CelestialType.矮星)
        {
            StopEffect();
        }
    }
}
