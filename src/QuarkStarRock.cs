/*
 * A projectile that moves straight at a target point and damages the first non-player celestial it
 * hits. Fire stores the target and damage and restarts the flight. Each frame a linecast covers
 * the step just taken, and trigger contacts go through the same TryHit. A hit or arrival
 * deactivates the rock, which ends the flight loop.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 夸克星碎块：飞向目标点，命中非玩家天体时造成伤害
/// </summary>
public class QuarkStarRock : MonoBehaviour
{
    public float speed = 20f;

    private Vector3 targetPoint;
    private int damage;

    public void Fire(Vector3 target, int damage)
    {
        targetPoint = target;
        this.damage = damage;
        // Stops an earlier flight so a refired rock never runs two coroutines.
        StopAllCoroutines();
        StartCoroutine(Fly());
    }

    private IEnumerator Fly()
    {
        // 等碰撞结算完再飞行，避免在结算前击杀碰撞双方
        yield return null;
        while (gameObject.activeInHierarchy)
        {
            Vector3 lastPos = transform.position;
            transform.position = Vector3.MoveTowards(lastPos, targetPoint, speed * Time.deltaTime);
            // The linecast reports only the first collider on the segment; if TryHit rejects it,
            // the flight continues.
            if (Physics.Linecast(lastPos, transform.position, out RaycastHit hit) && TryHit(hit.collider, hit.point))
            {
                yield break;
            }
            // 到达目标点
            if ((transform.position - targetPoint).sqrMagnitude < 0.0001f)
            {
                // Arrival means within 0.01 units, since 0.0001 is a squared distance.
                gameObject.SetActive(false);
                yield break;
            }
            yield return null;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        TryHit(other, other.ClosestPoint(transform.position));
    }

    private bool TryHit(Collider other, Vector3 point)
    {
        if (!gameObject.activeInHierarchy || other == null || other.isTrigger)
        {
            return false;
        }
        // Uses the rigidbody's object when there is one, so hits on child colliders still find the
        // entity.
        CelestialEntity entity = other.attachedRigidbody != null
            ? other.attachedRigidbody.GetComponent<CelestialEntity>()
            : other.GetComponent<CelestialEntity>();
        if (entity == null || entity.controller == null)
        {
            return false;
        }
        // 不伤害玩家和玩家星系的成员
        CelestialController player = PlayerController.Instance.celestial;
        if (entity.controller == player)
        {
            return false;
        }
        if (entity.controller.celestialSystem != null && entity.controller.celestialSystem.mainCelestial == player)
        {
            return false;
        }

        entity.controller.LoseMass(damage);
        EffectManager.Instance.PlayTinyExplosion(point);
        Panel_Play panel = PanelManager.Instance.GetPanel<Panel_Play>();
        if (panel != null && panel.isOpen)
        {
            panel.ShowHPText(point, damage.ToString(), new Color(1, 1, 0, 1));
        }
        // Once inactive, later TryHit calls return false, so one rock damages at most once.
        gameObject.SetActive(false);
        return true;
    }
}
