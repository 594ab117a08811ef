/*
 * Keeps the controller's celestial system stocked with 气态行星 bodies. Once a second the coroutine
 * checks the system; when there is no system or it has fewer than 5 members, it spawns a body 10
 * units along +Z, has the player catch it, and then waits `seconds` before the next spawn.
 * Leveling up out of 巨星 stops it.
 */
using System.Collections;
using UnityEngine;

public class KuiperBeltEffect : BehaviorEffect {
    [SerializeField] private float seconds = 10f;
    
    public override void StartEffect() {
        StartCoroutine(CreatePlanet());
        LevelManager.Instance.onPlayerTriggerLevelUp += OnPlayerLevelUp;
    }

    public override void StopEffect() {
        if(LevelManager.HasInstance) {
            LevelManager.Instance.onPlayerTriggerLevelUp -= OnPlayerLevelUp;
        }
        gameObject.SetActive(false);
    }

    private IEnumerator CreatePlanet() {
        // Zero lets the first check spawn at once; while the system is full, nextTime does not
        // advance, so a spawn follows at the next one-second check after a slot opens.
        float nextTime = 0f;
        while (gameObject.activeInHierarchy) {
            if (Time.time > nextTime) {
                var system = controller.celestialSystem;
                if (system == null || system.members.Count < 5) {
                    CelestialEntity celestialEntity = UnitSpawner.Instance.CreateEntity(CelestialType.气态行星);
                    celestialEntity.transform.position = controller.celestialEntity.transform.position + Vector3.forward * 10f;
                    CelestialSystemFactory.Instance.PlayerCatchCelestial(celestialEntity);
                    nextTime = Time.time + seconds;
                }
            }
            yield return new WaitForSeconds(1f);
        }
    }

    private void OnPlayerLevelUp(LevelData oldLevel, LevelData newLevel) {
        if (oldLevel.celestialType == CelestialType.巨星) {
            StopEffect();
        }
    }
}
