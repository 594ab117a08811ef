using UnityEngine;

public class MaterialUniverseEffect : BehaviorEffect {
    public override void StartEffect() {
        SceneSingleton<UnitSpawner>.Instance.SetSpawnCountMultiplier(2f);
        SceneSingleton<LevelManager>.Instance.onPlayerTriggerLevelUp += OnPlayerLevelUp;
    }
    
    public override void StopEffect() {
        SceneSingleton<UnitSpawner>.Instance.SetSpawnCountMultiplier(1f);
        if (SceneSingleton<LevelManager>.HasInstance) {
            SceneSingleton<LevelManager>.Instance.onPlayerTriggerLevelUp -= OnPlayerLevelUp;
        }
        gameObject.SetActive(false);
    }
    
    private void OnPlayerLevelUp(LevelData oldLevel, LevelData newLevel) {
        if (oldLevel.celestialType == CelestialType.黑洞) {
            StopEffect();
        }
    }
}
