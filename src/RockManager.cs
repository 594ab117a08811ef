/*
 * Spawns rock bodies near the camera view's border, keeps them in rockPool, and moves distant ones
 * to a fresh border spot. Start spawns 33 rocks. Update adds one rock every spawnInterval while
 * fewer than maxRockCount are counted active, and relocates far rocks every recycleInterval.
 * CreateRocks splits a total mass into pieces that are blasted out from a point, kept
 * non-interactive for one second, then restored. CreateSingleRock takes every rock from
 * GameObjectPool, resets it and scales it for 碎石.
 */
using UnityEngine;
using System.Collections.Generic;
using Random = UnityEngine.Random;
using System.Linq;
using System.Collections;

public class RockManager : SceneSingleton<RockManager>
{
    [System.Serializable]
    public class RockConfig
    {
        public CelestialEntity prefab;
        public float minSize = 0.1f;
        public float maxSize = 0.3f;
        public int initPoolSize = 10;
    }

    /// <summary>
    /// Every rock created here is added; null or inactive entries are pruned only in
    /// RecycleByDistance.
    /// </summary>
    private List<CelestialEntity> rockPool = new List<CelestialEntity>();

    [SerializeField]
    private List<RockConfig> configs;

    [SerializeField]
    private int maxRockCount = 100;

    [SerializeField]
    private float spawnInterval = 2f;

    [SerializeField]
    private float spawnDistanceFromEdge = 1f;

    [SerializeField]
    private float recycleInterval = 5f;

    [SerializeField]
    private float recycleDistance = 5f;

    private Camera mainCamera;

    [SerializeField]
    private float rockpileChance = 0.05f;

    [SerializeField]
    private float rockpileRadius = 3f;

    [SerializeField]
    private float maxRockpileAmount = 6f;

    [SerializeField]
    private float minRockpileAmount = 12f;

    private float nextSpawnTime;
    private float nextRecycleTime;

    void Start()
    {
        mainCamera = Camera.main;
        if (mainCamera == null)
        {
            Debug.LogError("未找到主摄像机！");
        }

        // 初始生成一些陨石
        for (int i = 0; i<33; i++)
        {
            SpawnRock();
        }
    }

    void Update()
    {
        // 检查是否需要生成新陨石
        if (Time.time > nextSpawnTime)
        {
            // 计算当前活跃的陨石数量（未回收的）
            int activeCount = rockPool.Count(rock => rock.thisRigidbody != null);
            if (activeCount < maxRockCount)
            {
                SpawnRock();
                // The timer advances only after a spawn, so at the cap this test repeats every
                // frame until the count drops.
                nextSpawnTime = Time.time + spawnInterval;
            }
        }

        // 检查是否需要回收远处的陨石
        if (Time.time > nextRecycleTime)
        {
            RecycleByDistance();
            nextRecycleTime = Time.time + recycleInterval;
        }
    }

    private CelestialEntity CreateSingleRock(Vector3 point)
    {
        RockConfig config;
        if (configs != null && configs.Count != 0)
        {
            // A config is picked uniformly at random; a null entry or missing prefab yields null
            // and no rock.
            config = configs[Random.Range(0, configs.Count)];
            if (config == null)
            {
                Debug.LogWarning("当前选择的预制体配置为空！");
                return null;
            }
        }
        else
        {
            Debug.LogWarning("未设置任何配置！");
            return null;
        }

        if (config.prefab == null)
        {
            Debug.LogWarning("未在配置中设置预制体！");
            return null;
        }

        // 尝试从对象池获取
        CelestialEntity rock = GameObjectPool.Instance.CreateObject(config.prefab);

        // Rocks live on the z = 0 plane, whatever z the given point had.
        point.z = 0;
        rock.transform.SetPositionAndRotation(point, Random.rotation);
        rock.transform.parent = transform;
        rock.gameObject.SetActive(true);
        rock.topEntity = null;
        // These resets undo state that a reused pooled object could carry before it is scaled and
        // tracked.
        rock.ResetRigidbody();
        rock.EnableInteract();
        rock.SetState(CelestialState.Normal);
        rock.SetScale(
            UnitScaleManager.Instance.GetSizeByType(CelestialType.碎石)
            );
        rockPool.Add(rock);

        return rock;
    }

    public void CreateRocks(Collision collision, int totalMass, int rockCount = 16)
    {
        if (collision != null)
        {
            // Only the first contact point is used.
            Vector3 point = collision.GetContact(0).point;
            CreateRocks(point, totalMass, rockCount);
        }
    }

    // 把一团碎石按照指定的总质量config分成rockCount份
    public void CreateRocks(Vector3 point, int totalMass, int rockCount = 16)
    {
        if (rockCount <= 0 || totalMass <= 0)
        {
            return;
        }

        // Caps the count so each piece gets at least 1 mass: 5 mass into 16 pieces becomes 5
        // pieces of 1.
        if (rockCount > totalMass)
        {
            rockCount = totalMass;
        }

        // The remainder goes one unit each to the first pieces: 17 into 5 gives 4, 4, 3, 3, 3.
        int averageMass = totalMass / rockCount;
        int remainderMass = totalMass % rockCount;

        CelestialEntity[] rocks = new CelestialEntity[rockCount];
        for (int i = 0; i < rockCount; i++)
        {
            rocks[i] = CreateSingleRock(point);
            rocks[i].mass = averageMass + (i < remainderMass ? 1 : 0);
        }

        StartCoroutine(PutRocks(rocks, point));
    }

    private IEnumerator PutRocks(CelestialEntity[] rocks, Vector3 point)
    {
        float speed = 10;
        float radius = 10;

        // 初始化碎石运动
        foreach (var rock in rocks)
        {
            rock.SetState(CelestialState.Detach);
            rock.DisableInteract();
            rock.ResetRigidbody();

            rock.transform.position = point + Random.insideUnitSphere;
            // Explosion force 10 within radius 10 pushes each piece away from the point; starting
            // inside a unit sphere around it gives the pieces differing directions.
            rock.thisRigidbody.AddExplosionForce(speed, point, radius);
            rock.thisRigidbody.AddTorque(Random.insideUnitSphere, ForceMode.Impulse);
            // Gravity trigger and interaction stay off during the one-second wait below, then are
            // switched back on together with the Normal state.
            rock.gravityBody.gravityTrigger.enabled = false;
        }

        yield return new WaitForSeconds(1);

        //停止碎石并恢复
        foreach (var rock in rocks)
        {
            rock.EnableInteract();
            rock.SetState(CelestialState.Normal);
            rock.gravityBody.gravityTrigger.enabled = true;
        }

    }

    public void SpawnRock()
    {
        if (mainCamera == null)
        {
            Debug.LogWarning("未配置相机！");
            return;
        }

        // 判断是否生成碎石堆
        if (Random.value < rockpileChance)
        {
            SpawnRockPile();
        }
        else
        {
            Vector3 point = GetSpawnPosition();
            CreateSingleRock(point);
        }
    }

    private void SpawnRockPile()
    {
        Vector3 pilePos = GetSpawnPosition();

        // Random.Range with float bounds returns a float, and the loop runs while i is below it,
        // so 6.3 creates 7 rocks.
        float amount = Random.Range(minRockpileAmount, maxRockpileAmount);
        for (int i = 0; i < amount; i++)
        {
            // Pile rocks scatter within rockpileRadius of one spawn point; CreateSingleRock later
            // flattens z.
            Vector3 rockPos = pilePos + Random.insideUnitSphere * rockpileRadius;
            CreateSingleRock(rockPos);
        }
    }

    private Vector3 GetSpawnPosition()
    {
        // The border point is in viewport space; its z is set to the camera's absolute local z so
        // ViewportToWorldPoint projects at that depth, and z is then forced to 0.
        Vector3 point = ScreenTool.GetViewPointOnBorder(Random.Range(0.1f, 0.5f));
        point.z = Mathf.Abs(Camera.main.transform.localPosition.z);
        point = Camera.main.ViewportToWorldPoint(point);
        point.z = 0;
        return point;
    }


    /******************************** By Distance ********************************/
    private void RecycleByDistance()
    {
        Vector3 cameraPos = CameraController.Instance.transform.position;
        // Squared distances avoid a square root per rock: recycleDistance 5 compares against 25.
        float recycleDistanceSqr = recycleDistance * recycleDistance;

        // 遍历所有陨石
        for (int i = rockPool.Count-1; i >= 0; i--)
        {
            var current = rockPool[i];

            if (current == null || !current.gameObject.activeInHierarchy)
            {
                rockPool.RemoveAt(i);
                continue;
            }

            // Rocks attached to another body through topEntity, or without a rigidbody, are left
            // in place.
            if ( current.topEntity != null || current.thisRigidbody == null)
            {
                continue;
            }

            float sqrDist = (current.transform.position - cameraPos).sqrMagnitude;

            if (sqrDist > recycleDistanceSqr)
            {
                // Far rocks are moved to a new border spot rather than pooled, so the list size
                // does not drop.
                current.transform.SetPositionAndRotation(GetSpawnPosition(), Random.rotation);
            }
        }
    }
}
