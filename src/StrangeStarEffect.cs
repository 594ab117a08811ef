/*
 * Strange star effect that turns the rock mass produced by collisions involving this controller
 * into ten rocks. The mass is split evenly and cleared on the collision context. Rocks come from a
 * pool that grows by cloning its first entry. Each rock is placed at the contact point, then
 * scattered outward over about a second with its collider off, and the collider is turned back on
 * when it lands. While the component is enabled, a timer every two seconds hides rocks that drift
 * too far from the camera and moves them to a screen-border spawn point. The effect stops when the
 * player levels up out of 中子星.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StrangeStarEffect : BehaviorEffect
{

    [SerializeField] private List<StrangeStarRock> strangeRocks;
    [SerializeField] private float explosionRadius = 5f;
    [SerializeField] private float recycleDistance = 58f;

    public override void StartEffect()
    {
        CollisionManager.OnAfterApplyCollision += OnApplyCollision;
        LevelManager.Instance.onPlayerTriggerLevelUp += OnPlayerLevelUp;

        // The first rock is the clone template and starts hidden, so it is also free for reuse.
        strangeRocks[0].gameObject.SetActive(false);
    }

    public override void StopEffect()
    {
        CollisionManager.OnAfterApplyCollision -= OnApplyCollision;
        if (LevelManager.HasInstance)
        {
            LevelManager.Instance.onPlayerTriggerLevelUp -= OnPlayerLevelUp;
        }

        gameObject.SetActive(false);
    }

    private void OnApplyCollision(CollisionContext context)
    {
        // Collisions that involve neither side of this controller are ignored.
        if (context.attacker.controller != controller && context.target.controller != controller)
        {
            return;
        }

        int count = 10;

        // Integer division: a rock mass of 95 gives each of the ten rocks 9.
        int rockMass = context.createRockMass / count;
        context.createRockMass = 0;
        StrangeStarRock[] spawnRocks = new StrangeStarRock[count];
        Vector3 point = context.collision.contacts[0].point;
        for (int i = 0; i < count; i++)
        {
            // Any inactive rock counts as free; the pool grows only when every rock is active.
            StrangeStarRock rock = strangeRocks.Where(r => !r.gameObject.activeSelf).FirstOrDefault();
            if (rock == null)
            {
                rock = Instantiate(strangeRocks[0], strangeRocks[0].transform.parent);
                strangeRocks.Add(rock);
            }

            rock.mass = rockMass;
            rock.transform.position = point;
            rock.sphereCollider.enabled = false;
            rock.gameObject.SetActive(true);
            spawnRocks[i] = rock;
        }

        StartCoroutine(Explosion(spawnRocks, point));
    }

    private IEnumerator Explosion(StrangeStarRock[] rocks, Vector3 point)
    {
        var endPoints = new Vector3[rocks.Length];
        for (int i = 0; i < rocks.Length; i++)
        {
            // insideUnitCircle is 2D, so the offsets have no z component and the targets spread in
            // the contact point's XY plane.
            endPoints[i] = point + (Vector3)Random.insideUnitCircle * explosionRadius;
        }

        float lerp = 0;
        while (lerp < 1)
        {
            // Lerp restarts from the current position each frame with t rising about 1 per second,
            // so rocks ease out and arrive after roughly one second.
            lerp += Time.deltaTime;
            for (int i = 0; i < rocks.Length; i++)
            {
                rocks[i].transform.position = Vector3.Lerp(rocks[i].transform.position, endPoints[i], lerp);
            }
            yield return null;
        }

        foreach (var rock in rocks)
        {
            // Colliders stay off in flight, so rocks trigger nothing until they land.
            rock.sphereCollider.enabled = true;
        }
    }

    private Vector3 GetSpawnPosition()
    {
        Vector3 borderPoint = ScreenTool.GetViewPointOnBorder(Random.Range(0.1f, 0.5f));
        // Gives the viewport point a depth equal to the camera's local z distance for the
        // conversion, then flattens the result to z = 0.
        borderPoint.z = Mathf.Abs(Camera.main.transform.localPosition.z);
        Vector3 worldPoint = Camera.main.ViewportToWorldPoint(borderPoint);
        worldPoint.z = 0;
        return worldPoint;
    }

    private void RecycleByDistance()
    {
        var position = CameraController.Instance.transform.position;
        // Compares squared distances to avoid square roots: 58 becomes 3364.
        float distanceSqr = recycleDistance * recycleDistance;
        foreach (var rock in strangeRocks)
        {
            if (rock.gameObject.activeInHierarchy && 
                (rock.transform.position - position).sqrMagnitude > distanceSqr)
            {
                rock.gameObject.SetActive(false);
                var spawnPos = GetSpawnPosition();
                rock.transform.SetPositionAndRotation(spawnPos, Random.rotation);
            }
        }
    }

    private void OnEnable()
    {
        // Runs immediately, then every two seconds while enabled.
        InvokeRepeating("RecycleByDistance", 0, 2f);
    }

    private void OnPlayerLevelUp(LevelData oldLevel, LevelData newLevel)
    {
        if (oldLevel.celestialType == CelestialType.中子星)
        {
            StopEffect();
        }
    }
}
