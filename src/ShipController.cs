/*
 * Moves a ship around the player's celestial body and attacks bodies that enter its gravity range.
 * The EnterGravityRangeEvent subscription picks a target. On each Update the ship wanders between
 * random points near the player, chases and fires at the target, or retreats to a point beside the
 * target after getting too close. Shots are pooled bullets moved by a coroutine that linecasts
 * every frame. When a bullet hits another controlled celestial body, that body loses mass equal to
 * the player's attack and debris is spawned.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShipController : MonoBehaviour {
    [SerializeField]
    private float bulletCooldown = 0.5f;
    [SerializeField]
    private float bulletSpeed = 0.5f;
    [SerializeField]
    private float moveSpeed = 0.5f;
    [SerializeField]
    private float rotateSpeed = 0.1f;
    [SerializeField]
    private Transform bulletPrefab;
    private Vector3 aroundPoint;
    private CelestialEntity target;
    private Vector3 leavePoint;
    private bool leaveTarget;
    private float timeToFire = 0f;

    /// <summary>
    /// Always resolved through PlayerController, so the ship follows whatever body the player
    /// currently has.
    /// </summary>
    public CelestialEntity myEntity => PlayerController.Instance.celestial.celestialEntity;

    private void OnEnable() {
        EventManager.Instance.Subscribe<EnterGravityRangeEvent>(OnEnterRange);
    }

    private void OnDisable() {
        EventManager.Instance.Unsubscribe<EnterGravityRangeEvent>(OnEnterRange);
    }

    private void OnEnterRange(EnterGravityRangeEvent e) {
        // Only active visitors with a controller that enter the player's own range count, and a
        // new arrival replaces the current target.
        if(e.center != myEntity || !e.center.isActiveAndEnabled || !e.visitor.isActiveAndEnabled || e.visitor.controller == null) {
            return;
        }
        target = e.visitor;
    }

    public void StartShip() {
    }

    public void StopShip() {
    }

    private void Update() {
        //沿着行星旋转
        if(target == null) {
            RotateAroundCenter();
            return;
        }
        // Retreating takes priority over chasing until the leave point is reached.
        if(leaveTarget) {
            LeaveTarget();
            return;
        }
        FaceTarget();
    }

    private void RotateAroundCenter() {
        Vector3 dir = aroundPoint - transform.position;
        Quaternion targetRot = Quaternion.LookRotation(dir, -Vector3.forward);
        transform.rotation = Quaternion.RotateTowards(transform.rotation, targetRot, rotateSpeed * Time.deltaTime);
        transform.Translate(0, 0, moveSpeed * Time.deltaTime);
        // Picks a new wander point within 5 units of the player, flattened to z=0, once the ship
        // reaches the current one (squared distance under 0.1) or drifts more than about 5.5 units
        // from it (squared distance over 30).
        if(dir.sqrMagnitude < .1f || dir.sqrMagnitude > 30f) {
            aroundPoint = myEntity.transform.position + Random.onUnitSphere * 5f;
            aroundPoint.z = 0;
            return;
        }
    }

    private void FaceTarget() {
        if(!target.isActiveAndEnabled) {
            target = null;
            return;
        }
        Vector3 dir = target.transform.position - transform.position;
        Quaternion targetRot = Quaternion.LookRotation(dir, -Vector3.forward);
        transform.rotation = Quaternion.Lerp(transform.rotation, targetRot, Time.deltaTime * 10f);
        transform.Translate(0, 0, moveSpeed * Time.deltaTime);
        //对准开火
        if(Vector3.Angle(transform.forward, dir) < 3f && Time.time > timeToFire) {
            timeToFire = Time.time + bulletCooldown;
            StartCoroutine(Fire());
        }
        //距离太近，离开目标
        if(dir.sqrMagnitude < 4f) {
            leavePoint = target.transform.position + Random.onUnitSphere * 5f;
            leavePoint.z = 0;
            leaveTarget = true;
        }
    }

    private void LeaveTarget() {
        if(!target.isActiveAndEnabled) {
            target = null;
            return;
        }
        Vector3 dir = leavePoint - transform.position;
        Quaternion targetRot = Quaternion.LookRotation(dir, -Vector3.forward);
        transform.rotation = Quaternion.Lerp(transform.rotation, targetRot, Time.deltaTime * 10f);
        transform.Translate(0, 0, moveSpeed * Time.deltaTime);
        // Retreat ends within 1 unit of the leave point, and the next Update goes back to
        // FaceTarget.
        if(dir.sqrMagnitude < 1f) {
            leaveTarget = false;
        }
    }

    private IEnumerator Fire() {
        // The bullet spawns at the position and rotation stored on the prefab's transform.
        Transform bullet = GameObjectPool.Instance.CreateObject(bulletPrefab.gameObject, bulletPrefab.position, bulletPrefab.rotation).transform;
        //飞行时间
        float time = 2f;
        // Flight lasts two seconds; setting time to -1 on a hit ends the loop early.
        while(time > 0f) {
            time -= Time.deltaTime;
            Vector3 lastPos = bullet.position;
            bullet.transform.Translate(0, 0, bulletSpeed * Time.deltaTime, Space.Self);
            // Linecasting from the previous position to the new one catches hits a fast bullet
            // would skip between frames; triggers and colliders without a rigidbody are ignored.
            if(Physics.Linecast(lastPos, bullet.position, out RaycastHit hitInfo) && !hitInfo.collider.isTrigger && hitInfo.rigidbody != null) {
                CelestialEntity hit = hitInfo.rigidbody.GetComponent<CelestialEntity>();
                if(hit != null && hit != myEntity && hit.controller != null) {
                    // The same power value goes both to CreateRocks and to the mass the hit body
                    // loses.
                    int power = myEntity.attack;
                    EffectManager.Instance.PlayTinyExplosion(hitInfo.point);
                    RockManager.Instance.CreateRocks(hitInfo.point, power, 5);
                    hit.controller.LoseMass(power);
                    time = -1f;
                }
            }
            yield return null;
        }
        //收回子弹
        GameObjectPool.Instance.RecycleObject(bullet.gameObject, 0f);
    }
}
