/*
 * Applies statModifier to each body caught by a system whose main celestial is the player, until
 * the player levels up out of 巨星.
 */
using UnityEngine;

public class InvincibleEffect : BehaviorEffect {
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
        // Catches made by systems led by a non-player celestial are ignored, so only bodies
        // joining the player's system get the modifier.
        if (celestialSystem.mainCelestial.isPlayer) {
            celestialEntity.controller.celestialStat.ApplyModifier(statModifier, true);
        }
    }
    
    private void OnPlayerLevelUp(LevelData oldLevel, LevelData newLevel) {
        if (oldLevel.celestialType == CelestialType.巨星) {
            StopEffect();
        }
    }
}
