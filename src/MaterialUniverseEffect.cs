/*
 * Doubles the spawner's count multiplier while active and sets it back to 1 on stop, which happens
 * on leveling up out of 黑洞.
 */
using UnityEngine;

public class MaterialUniverseEffect : BehaviorEffect {
    public override void StartEffect() {
        UnitSpawner.Instance.SetSpawnCountMultiplier(2f);
        LevelManager.Instance.onPlayerTriggerLevelUp += OnPlayerLevelUp;
    }
    
    public override void StopEffect() {
        // Resets to 1 rather than to a stored value, so any other multiplier set in the meantime
        // is overwritten.
        UnitSpawner.Instance.SetSpawnCountMultiplier(1f);
        if (LevelManager.HasInstance) {
            LevelManager.Instance.onPlayerTriggerLevelUp -= OnPlayerLevelUp;
        }
        gameObject.SetActive(false);
    }
    
    private void OnPlayerLevelUp(LevelData oldLevel, LevelData newLevel) {
        if (oldLevel.celestialType == CelestialType.黑洞) {
            StopEffect();
        }
    }
}
