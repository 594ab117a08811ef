/*
 * Keeps a ring centred on the controller's entity spinning about its local Z axis and tracks which
 * other controlled entities are inside its trigger. The public celestials list is what RareOreShip
 * reads as its targets. Trigger enter and exit add and remove entries, and once a second the
 * coroutine also drops entries that are inactive or farther than the sphere radius plus 2.
 * Leveling up out of 矮行星 stops it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class RareOreEffect : BehaviorEffect {
    public List<CelestialEntity> celestials;
    /// <summary>
    /// Degrees per second, so 360 gives one full turn each second.
    /// </summary>
    [SerializeField] private float rotateSpeed = 360f;
    [SerializeField] private SphereCollider sphereCollider;

    public override void StartEffect() {
        LevelManager.Instance.onPlayerTriggerLevelUp += OnPlayerLevelUp;
        StartCoroutine(RotateAroundCenter());
    }
    
    public override void StopEffect() {
        if(LevelManager.HasInstance) {
            LevelManager.Instance.onPlayerTriggerLevelUp -= OnPlayerLevelUp;
        }
        // StopAllCoroutines halts the spin loop before the object is deactivated.
        StopAllCoroutines();
        gameObject.SetActive(false);
    }

    private void OnTriggerEnter(Collider other) {
        // Trigger colliders and bodies without a rigidbody are ignored; the entity is read from
        // the rigidbody's object, so a body with several colliders maps to one entity, and
        // Contains keeps it listed once.
        if (other.isTrigger || other.attachedRigidbody == null) {
            return;
        }
        CelestialEntity entity = other.attachedRigidbody.GetComponent<CelestialEntity>();
        if (entity != null && entity.controller != null && entity.controller != controller && !celestials.Contains(entity)) {
            celestials.Add(entity);
        }
    }

    private void OnTriggerExit(Collider other) {
        if (other.isTrigger || other.attachedRigidbody == null) {
            return;
        }
        CelestialEntity entity = other.attachedRigidbody.GetComponent<CelestialEntity>();
        if (celestials.Contains(entity)) {
            celestials.Remove(entity);
        }
    }

    private IEnumerator RotateAroundCenter() {
        float ckeckTime = Time.time + 1f;
        while (gameObject.activeSelf) {
            transform.position = controller.celestialEntity.transform.position;
            transform.Rotate(0f, 0f, rotateSpeed * Time.deltaTime, Space.Self);
            if (Time.time > ckeckTime) {
                ckeckTime = Time.time + 1f;
                for (int i = celestials.Count - 1; i >= 0; i--) {
                    CelestialEntity entity = celestials[i];
                    // The periodic sweep removes entities that were disabled or moved away without
                    // an exit event, using a 2-unit margin beyond the collider radius.
                    if (!entity.isActiveAndEnabled || Vector3.Distance(transform.position, entity.transform.position) > sphereCollider.radius + 2f) {
                        celestials.RemoveAt(i);
                    }
                }
            }
            yield return null;
        }
    }

    private void OnPlayerLevelUp(LevelData oldLevel, LevelData newLevel) {
        if (oldLevel.celestialType == CelestialType.矮行星) {
            StopEffect();
        }
    }
}
