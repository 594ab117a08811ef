/*
 * Rock that reacts to trigger contacts with celestial bodies. A non-trigger collider with a
 * celestial controller makes the rock hit it. Non-player celestials lose roughly its attack value,
 * the player gains roughly its mass, and the rock then hides. A trigger belonging to the player's
 * entity instead starts a homing move toward the player.
 */
using System.Collections;
using UnityEngine;

public class StrangeStarRock : MonoBehaviour
{
    public SphereCollider sphereCollider;
    public int attack = 18181;
    public int mass = 8181;
    [Header("加速度")]
    public float acceleration = 1;
    private Coroutine move = null;

    private void OnEnable()
    {
        // Cleared on each enable so a reused rock can start homing again.
        move = null;
        sphereCollider.enabled = false;
    }

    private void OnHitCelestial(CelestialController celestial, Vector3 hitPoint)
    {
        if (celestial != PlayerController.Instance.celestial)
        {
            EffectManager.Instance.PlayTinyExplosion(hitPoint);
            // Scaled by 0.9 to 1.1 and rounded up, so an attack of 100 costs between 90 and 110.
            celestial.LoseMass(Mathf.CeilToInt(attack * Random.Range(0.9f, 1.1f)));
            gameObject.SetActive(false);
        }
        else
        {
            celestial.AddMass(Mathf.CeilToInt(mass * Random.Range(0.9f, 1.1f)));
            gameObject.SetActive(false);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!other.isTrigger && other.attachedRigidbody != null)
        {
            var entity = other.attachedRigidbody.GetComponent<CelestialEntity>();
            if (entity != null && entity.controller != null)
            {
                Vector3 hitPoint = other.ClosestPoint(transform.position);
                OnHitCelestial(entity.controller, hitPoint);
            }
        }
        else if (move == null && other.GetComponent<CelestialEntity>() == PlayerController.Instance.celestial.celestialEntity)
        {
            StopAllCoroutines();
            move = StartCoroutine(Move());
        }
    }

    private IEnumerator Move()
    {
        var celestial = PlayerController.Instance.celestial;
        float speed = 0;
        while (gameObject.activeInHierarchy)
        {
            speed += Time.deltaTime * acceleration;
            // speed is the per-frame step and grows by acceleration each second, so the rock
            // speeds up as it closes in.
            transform.position = Vector3.MoveTowards(transform.position, celestial.celestialEntity.transform.position, speed);
            yield return null;
        }
        gameObject.SetActive(false);
        move = null;
    }
}
