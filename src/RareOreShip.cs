/*
 * Fires short-lived pooled bullets from a ship at entities listed by its RareOreEffect. ShipStart
 * polls every frame; once the cooldown has passed, FindTarget looks for a listed entity within
 * fireAngle degrees of the ship's forward direction and starts Fire. Fire moves the bullet, checks
 * for hits by linecast and returns the bullet to the pool. Bullets are tracked so OnDisable can
 * recycle them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RareOreShip : MonoBehaviour {
    [SerializeField] private RareOreEffect rareOreEffect;
    [SerializeField] private Transform bulletPrefab;
    [SerializeField] private float bulletCooldown = 0.5f;
    [SerializeField] private float bulletSpeed = 0.5f;
    [SerializeField] private float bulletDuration = 0.5f;
    [SerializeField] private float fireAngle = 3f;
    private Panel_Play panel;
    private List<Transform> bullets;
    private float nextFireTime;

    private void OnEnable() {
        bullets = new List<Transform>();
        StartCoroutine(ShipStart());
        panel = PanelManager.Instance.GetPanel<Panel_Play>();
    }

    private void OnDisable() {
        foreach (Transform bullet in bullets) {
            GameObjectPool.Instance.RecycleObject(bullet.gameObject, 0f);
        }
    }

    private IEnumerator ShipStart() {
        while (gameObject.activeSelf) {
            if (Time.time > nextFireTime) {
                FindTarget();
            }
            yield return null;
        }
    }

    private void FindTarget() {
        foreach (var target in rareOreEffect.celestials) {
            Vector3 direct = target.transform.position - transform.position;
            // Vector3.Angle is unsigned, so with fireAngle 3 any target inside a 3-degree cone
            // around forward triggers a shot; only the first match fires, and the cooldown is set
            // before the coroutine starts.
            float angle = Vector3.Angle(transform.forward, direct);
            if (angle < fireAngle) {
                nextFireTime = Time.time + bulletCooldown;
                StartCoroutine(Fire());
                break;
            }
        }
    }

    private IEnumerator Fire() {
        SoundManager.PlaySound(SoundManager.Instance.database.GetRandomClip("Gun"));
        CelestialEntity myEntity = PlayerController.Instance.celestial.celestialEntity;
        var bullet = GameObjectPool.Instance.CreateObject(bulletPrefab.gameObject, transform.position, transform.rotation).transform;
        float time = bulletDuration;
        // The pool can hand back an object that is already tracked, so Contains keeps each bullet
        // in the list once.
        if (!bullets.Contains(bullet)) {
            bullets.Add(bullet);
        }
        // With the defaults the bullet moves 0.5 units per second for 0.5 seconds, about 0.25
        // units in total, unless it hits something first.
        while (time > 0f) {
            time -= Time.deltaTime;
            var fromPosition = bullet.position;
            bullet.transform.Translate(new Vector3(0f, 0f, bulletSpeed * Time.deltaTime), Space.Self);
            // Casting from the previous position to the new one catches bodies the bullet crosses
            // within one frame's step.
            if (Physics.Linecast(fromPosition, bullet.position, out var hit)) {
                if (!hit.collider.isTrigger && hit.rigidbody != null) {
                    var entity = hit.rigidbody.GetComponent<CelestialEntity>();
                    if (entity != null && entity != myEntity && entity.controller != null) {
                        // Damage is the player entity's attack varied by ±10% and rounded up, so
                        // attack 10 gives 9 to 11.
                        int damege = Mathf.CeilToInt(myEntity.attack * Random.Range(0.9f, 1.1f));
                        EffectManager.Instance.PlayTinyExplosion(hit.point);
                        RockManager.Instance.CreateRocks(hit.point, damege, 5);
                        entity.controller.LoseMass(damege);
                        panel.ShowHPText(hit.point, damege.ToString(), new Color(1, 1, 0, 1));
                        // A negative time ends the flight after the first hit, so one bullet
                        // damages at most one entity.
                        time = -1f;
                    }
                }
            }
            yield return null;
        }
        GameObjectPool.Instance.RecycleObject(bullet.gameObject, 0f);
    }
}
