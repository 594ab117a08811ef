/*
 * Spawns and tracks NPC celestial bodies on the camera border, configured by the player's current
 * level. Start indexes the serialized SpawnConfig entries by player level and selects the one for
 * the player's type, and level-up events select it again. Update spawns at most one unit per
 * interval while the count is under the config's cap. It picks an NpcConfig by weight and skips
 * the spawn if that type's own cap is reached. It also periodically drops destroyed or inactive
 * units from the tracking list. spawnCountMultiplier scales both caps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UnitSpawner : SceneSingleton<UnitSpawner> {

    private float spawnCountMultiplier = 1f;
    public float spawnDistanceFromEdge = 1.0f;

    public float spawnInterval = 2f;
    public float recycleInterval = 2f;

    /// <summary>
    /// Filled in Start from configs; for each player level the first entry wins and later
    /// duplicates are logged and skipped.
    /// </summary>
    private Dictionary<CelestialType, SpawnConfig> configByType = new Dictionary<CelestialType, SpawnConfig>();
    [SerializeField]
    private SpawnConfig[] configs;
    private SpawnConfig currentConfig;
    [SerializeField]
    private NpcFSM npcController;

    // 当前状态
    private Camera mainCamera;
    private List<NpcFSM> activeUnits = new List<NpcFSM>();
    private float nextSpawnTime;
    private float nextRecycleTime;

    [Serializable]
    public class SpawnConfig {
        public string name;
        public CelestialType playerLevel;
        public NpcConfig[] npcConfigs;
        public float spawnInterval;
        public int minUnitCount;
        public int maxUnitCount;
    }

    [Serializable]
    public class NpcConfig {
        public CelestialType npcLevel;
        public NpcFSM prefab;
        public int maxCount;      // 同类型最大数量
        public int weight = 1;    // 生成权重
        [Range(0, 1)]
        public float attackChance = 0.1f;
        public float attackDistance = 33f;
        public float moveForce = 3f;
        public float maxSpeed = 99f;
    }

    public void SetSpawnCountMultiplier(float multiplier) {
        spawnCountMultiplier = multiplier;
    }

    private void OnEnable() {
        LevelManager.Instance.onPlayerTriggerLevelUp += OnLevelUp;
    }

    private void OnDisable() {
        LevelManager.Instance.onPlayerTriggerLevelUp -= OnLevelUp;
    }

    void Start() {
        mainCamera = Camera.main;
        if(mainCamera == null) {
            Debug.LogError("未找到主摄像机！");
        }
        foreach(var config in configs) {
            if(configByType.ContainsKey(config.playerLevel)) {
                Debug.LogWarning($"重复的玩家等级配置: {config.playerLevel}");
                continue;
            }
            configByType.Add(config.playerLevel, config);
        }
        UpdateCurrentConfig();
    }

    void Update() {
        if(Time.time >= nextSpawnTime && currentConfig != null) {
            var system = PlayerController.Instance.celestial.celestialSystem;
            // Members of the player's celestial system are taken off the count: with 10 tracked
            // units, 3 members and maxUnitCount 8 at multiplier 1, 7 < 8, so spawning continues.
            int npcCount = (system == null) ? 0 : system.members.Count;
            if(activeUnits.Count - npcCount < currentConfig.maxUnitCount * spawnCountMultiplier) {
                // The interval restarts only when the cap allows a spawn, so a spawn refused later
                // by the per-type check in SpawnUnit still uses up the interval.
                nextSpawnTime = Time.time + spawnInterval;
                SpawnUnit();
            }
        }

        if(Time.time >= nextRecycleTime) {
            nextRecycleTime = Time.time + recycleInterval;
            RecycleUnit();
        }
    }

    private void OnLevelUp(LevelData oldLevel, LevelData newLevel) {
        UpdateCurrentConfig();
    }

    private void UpdateCurrentConfig() {
        CelestialType type = PlayerController.Instance.celestial.celestialType;

        if(configByType.TryGetValue(type, out SpawnConfig config)) {
            currentConfig = config;
            // The level's own interval overwrites the public spawnInterval field, replacing the
            // inspector value once Start has run.
            spawnInterval = currentConfig.spawnInterval;
        }
        else {
            Debug.LogWarning($"找不到玩家等级 {type} 的生成配置");
            // With a null config, Update stops spawning until a later level-up finds an entry.
            currentConfig = null;
        }
    }

    /// <summary>
    /// Spawns one NPC of the requested type from currentConfig, which must be set. Weights and the
    /// per-type cap are ignored. It returns the NPC's celestial entity, or null when currentConfig
    /// has no entry for that type.
    /// </summary>
    public CelestialEntity CreateEntity(CelestialType celestialType) {
        // The first entry with a matching level is used.
        NpcConfig config = currentConfig.npcConfigs.Where(c => c.npcLevel == celestialType).FirstOrDefault();
        if(config == null) {
            Debug.LogWarning("config 为空！");
            return null;
        }
        NpcFSM prefab = config.prefab;
        if(prefab == null) {
            Debug.LogWarning("NPC预制体为空，启用默认预制体");
            prefab = npcController;
        }
        NpcFSM newUnit = GameObjectPool.Instance.CreateObject(prefab);
        newUnit.transform.parent = transform;
        newUnit.attackDistance = config.attackDistance;
        newUnit.attackChance = config.attackChance;
        newUnit.moveForce = config.moveForce;
        newUnit.maxSpeed = config.maxSpeed;
        newUnit.gameObject.SetActive(true);
        // InitNpc runs after activation and before scaling and positioning; those two steps happen
        // only if it produced a celestial entity.
        newUnit.controller.InitNpc(config.npcLevel);
        if(newUnit.controller.celestialEntity != null) {
            float size = UnitScaleManager.Instance.GetSizeByType(config.npcLevel);
            newUnit.controller.celestialEntity.SetScale(size);
            newUnit.controller.celestialEntity.transform.position = GetSpawnPosition();
        }
        // The unit is tracked even if it has no celestial entity.
        activeUnits.Add(newUnit);
        return newUnit.controller.celestialEntity;
    }

    public void SpawnUnit() {
        if(mainCamera == null || currentConfig == null) {
            Debug.LogWarning("主相机或当前配置为空");
            return;
        }
        NpcConfig config = GetNpcConfig();
        if(config == null) {
            Debug.LogWarning("NPC配置为空");
            return;
        }
        NpcFSM prefab = config.prefab;
        if(prefab == null) {
            Debug.LogWarning("NPC预制体为空，启用默认预制体");
            prefab = npcController;
        }
        // The type cap is checked after choosing, so when the chosen type is full this spawn is
        // skipped and no other type is tried.
        if(!CanSpawnNpc(config)) {
            return;
        }
        NpcFSM newUnit = GameObjectPool.Instance.CreateObject(prefab);
        newUnit.transform.parent = transform;
        newUnit.attackDistance = config.attackDistance;
        newUnit.attackChance = config.attackChance;
        newUnit.moveForce = config.moveForce;
        newUnit.maxSpeed = config.maxSpeed;
        newUnit.gameObject.SetActive(true);
        newUnit.controller.InitNpc(config.npcLevel);
        if(newUnit.controller.celestialEntity != null) {
            float size = UnitScaleManager.Instance.GetSizeByType(config.npcLevel);
            newUnit.controller.celestialEntity.SetScale(size);
            newUnit.controller.celestialEntity.transform.position = GetSpawnPosition();
        }
        activeUnits.Add(newUnit);
    }

    private void RecycleUnit() {
        // Iterates backwards so RemoveAt never shifts entries that are still to be visited.
        for(int i = activeUnits.Count - 1; i >= 0; i--) {
            NpcFSM unit = activeUnits[i];
            if(unit == null || !unit.gameObject.activeInHierarchy) {
                activeUnits.RemoveAt(i);
            }
        }
    }
    //获取要生成的配置
    private NpcConfig GetNpcConfig() {
        CelestialType playerLevel = PlayerController.Instance.celestial.celestialType;
        // 确保currentConfig是根据玩家等级正确设置的
        if(configByType == null || !configByType.ContainsKey(playerLevel)) {
            Debug.LogWarning("未设置任何配置！");
            return null;
        }
        var config = configByType[playerLevel];
        if(config == null) {
            Debug.LogWarning("SpawnConfig 为空！");
            return null;
        }
        if(config.npcConfigs == null) {
            Debug.LogWarning("npcConfigs 为空！");
            return null;
        }
        // 计算总权重
        int totalWeight = config.npcConfigs.Sum(npc => npc.weight);
        // 根据权重随机选择NPC
        int randomWeight = UnityEngine.Random.Range(0, totalWeight);
        // With weights 3, 1 and 2 the total is 6 and randomWeight is 0 to 5: 0 to 2 picks the
        // first entry, 3 the second, and 4 to 5 the third. If all weights are zero, Range(0,0)
        // gives 0, nothing matches, and the first entry is returned.
        foreach(var npc in config.npcConfigs) {
            if(randomWeight < npc.weight) {
                return npc;
            }
            randomWeight -= npc.weight;
        }
        // 如果没有选中（理论上不会发生），返回第一个
        return config.npcConfigs[0];
    }

    // 检查是否可以生成指定NPC
    private bool CanSpawnNpc(NpcConfig npcConfig) {
        // Counts tracked units of the same type: with maxCount 3 and multiplier 1.5, a new unit is
        // allowed while fewer than 4.5 exist, so the count can reach 5.
        if(npcConfig == null) return false;
        // 计算同类型NPC数量
        int sameTypeCount = activeUnits.Count(unit =>
            unit != null &&
            unit.controller != null &&
            unit.controller.celestialType == npcConfig.npcLevel);

        // 检查是否达到最大数量
        return sameTypeCount < npcConfig.maxCount * spawnCountMultiplier;
    }

    private Vector3 GetSpawnPosition() {
        // ScreenTool supplies a viewport point on the border. The depth is set to the camera's
        // local z distance so ViewportToWorldPoint lands near the z=0 plane, and then z is forced
        // to 0.
        Vector3 p = ScreenTool.GetViewPointOnBorder(0.5f);
        p.z = Mathf.Abs(Camera.main.transform.localPosition.z);
        p = Camera.main.ViewportToWorldPoint(p);
        p.z = 0;
        return p;
    }
}
