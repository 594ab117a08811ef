/*
 * Holds a celestial's gameplay state (mass, type, level, stats and system membership) and drives a
 * separate CelestialEntity that carries the physics body. InitNpc hooks up stat changes and sets
 * the level. It then picks the base prefab or a random variant from the level data and binds a
 * pooled entity through SetEntity, which copies level values onto the entity and reapplies stats.
 * AddMass and LoseMass may pass the amount to another member of the system, scale it by the
 * harvest or defense stat, keep the entity's mass in sync and raise onMassChange.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class CelestialController : MonoBehaviour
{
    public int mass = 1;
    public int minMass = 1;
    public int maxMass = 1;

    public bool isPlayer;

    public CelestialType celestialType;

    public CelestialStat celestialStat;
    public CelestialLevel celestialLevel;
    public CelestialEntity celestialEntity;

    public CelestialSystem celestialSystem;

    /// <summary>
    /// Receives the old and new mass after each change applied on this controller, even a zero
    /// change. It is not raised when the change is passed to another member.
    /// </summary>
    public Action<GameValue> onMassChange;

    private void OnStatChange()
    {
        if (celestialEntity != null)
        {
            // The trigger radius is nine times the gravity-radius stat. Attack is the level's
            // attack times the damage stat, rounded up: 10 × 1.25 gives 13.
            celestialEntity.gravityBody.gravityTrigger.radius = 9 * celestialStat.currentGravityRadius;
            celestialEntity.attack = Mathf.CeilToInt(celestialLevel.levelData.attack * celestialStat.currentDamage);
        }
    }

    public void InitPlayer()
    {
        celestialLevel.InitLevel(this);
        celestialEntity.thisRigidbody.AddTorque(Random.insideUnitSphere, ForceMode.Impulse);
    }

    public void InitNpc(CelestialType type)
    {
        celestialStat.onStatChange = OnStatChange;
        celestialType = type;
        celestialLevel.InitLevel(this);
        var data = LevelManager.Instance.GetLevel(celestialType);
        if (data == null)
        {
            Debug.LogError($"找不到等级 {celestialType} 的LevelData");
            // Without level data, no entity is created and the controller stays unbound.
            return;
        }

        // A random variant is used when any exist, otherwise the base prefab. The int Random.Range
        // excludes its upper bound, so the index is always valid.
        var current = data.entityVariants == null || data.entityVariants.Length == 0
            ? data.entityPrefab
            : data.entityVariants[Random.Range(0, data.entityVariants.Length)];

        var entity = GameObjectPool.Instance.CreateObject(current);
        // If the pool yields nothing, no entity is bound and no state or torque is applied.
        if (entity != null)
        {
            SetEntity(entity);
            entity.SetState(CelestialState.Normal);
            entity.thisRigidbody.AddTorque(Random.insideUnitSphere, ForceMode.Impulse);
        }
    }

    public void Recycle()
    {
        // The controller leaves its system first so the system drops the entity. Stat modifiers
        // are then cleared so a pooled controller starts without them.
        if (celestialSystem != null)
        {
            celestialSystem.RemoveMember(celestialEntity);
            celestialSystem = null;
        }

        celestialStat.ClearAllModifiers();
        celestialEntity = null;
        GameObjectPool.Instance.RecycleObject(this);
    }

    public void SetEntity(CelestialEntity entity)
    {
        if (celestialEntity != null)
        {
            // Detaching the old entity clears its back reference to this controller.
            celestialEntity.SetController(null);
        }

        celestialEntity = entity;

        if (celestialEntity != null)
        {
            var level = celestialLevel.levelData;
            if (level != null)
            {
                // Level values are copied before SetController, whose type check compares the
                // entity's type against the level.
                celestialEntity.celestialType = level.celestialType;
                celestialEntity.collisionLevel = level.collisionLevel;
                celestialEntity.attack = level.attack;
                celestialEntity.mass = level.defaultMass;
                celestialEntity.gravityBody.gravityLevel = level.gravityLevel;
                celestialEntity.ResetRigidbody();
            }

            celestialEntity.SetController(this);
        }

        OnStatChange();
    }

    public void AddMass(int add)
    {
        // Mass gained by a member that is not the system's main member goes to the main member
        // instead.
        if (celestialEntity != null && celestialSystem != null && celestialSystem.mainCelestial != this)
        {
            celestialSystem.mainCelestial.AddMass(add);
            return;
        }

        // Gain is scaled by the harvest stat and rounded up: 5 × 1.1 = 5.5 gives 6.
        add = Mathf.CeilToInt(add * celestialStat.currentHarvest);

        int old = mass;
        mass += add;
        if (celestialEntity != null)
        {
            celestialEntity.mass = mass;
        }

        GameValue gameValue = new GameValue(old, mass);
        onMassChange?.Invoke(gameValue);
    }

    public void LoseMass(int lose)
    {
        // A loss that hits the main member is passed on to the sub member when there is one.
        if (celestialEntity != null && celestialSystem != null && celestialSystem.mainCelestial == this &&
            celestialSystem.subCelestial != null)
        {
            celestialSystem.subCelestial.controller.LoseMass(lose);
            return;
        }

        // The defense stat divides the loss, rounded up: 10 / 4 = 2.5 gives 3. Mass is then
        // clamped at 0.
        lose = Mathf.CeilToInt(lose / celestialStat.currentDefense);
        int old = mass;
        mass = Mathf.Max(0, mass - lose);
        if (celestialEntity != null)
        {
            celestialEntity.mass = mass;
        }

        GameValue gameValue = new GameValue(old, mass);
        // Listeners see the new mass before the death check below. That check uses the level's
        // minMass, not this controller's minMass field; below it, the death effect plays, rocks
        // spawn and the entity dies.
        onMassChange?.Invoke(gameValue);

        // 检查是否死亡
        if (mass < celestialLevel.levelData.minMass)
        {
            // 播放死亡特效
            EffectManager.Instance.OnCelestialDead(celestialEntity);
            // 生成岩石
            RockManager.Instance.CreateRocks(celestialEntity.transform.position, mass);
            // 回收自身
            celestialEntity.Dead();
        }
    }
}
