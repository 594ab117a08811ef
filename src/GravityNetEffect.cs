/*
 * While active, raises the player's stat through statModifier each time a celestial system catches
 * a body, and stops when the player levels up out of 巨星.
 */
using UnityEngine;

public class GravityNetEffect : BehaviorEffect {
    
    public StatModifier statModifier;

    public override void StartEffect() {
        CelestialSystemFactory.OnCatchCelestial += OnCatchCelestial;
        LevelManager.Instance.onPlayerTriggerLevelUp += OnPlayerLevelUp;
    }
    
    public override void StopEffect() {
        CelestialSystemFactory.OnCatchCelestial -= OnCatchCelestial;
        if (LevelManager.HasInstance) {
            LevelManager.Instance.onPlayerTriggerLevelUp -= OnPlayerLevelUp;
        }
        gameObject.SetActive(false);
    }
    
    private void OnCatchCelestial(CelestialSystem celestialSystem, CelestialEntity celestialEntity) {
        var count = celestialSystem.members.Count;
        // The value scales with the catching system's member count, so 4 members gives 20; the
        // same modifier object is updated and reapplied on every catch.
        statModifier.value = count * 5;
        statModifier.source = this;
        PlayerController.Instance.celestial.celestialStat.ApplyModifier(statModifier, true);
    }

    private void OnPlayerLevelUp(LevelData oldLevel, LevelData newLevel) {
        if (oldLevel.celestialType == CelestialType.巨星) {
            StopEffect();
        }
    }
}
