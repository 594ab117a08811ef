/*
 * Turns a contact between two CelestialEntity objects, as passed to HandleCollision, into mass
 * changes, merge animations and spawned rocks. HandleCollision filters the pair so that only one
 * side settles it, then routes it by controller and type to the rock, 陨石, 黑洞 or general handler.
 * The general path and the two-黑洞 path build a pooled CollisionContext and let
 * OnAfterCalculateDamege listeners edit the losses. The general path then also fires
 * OnAfterApplyCollision, applies the losses and returns the context to the pool. Merge, fade and
 * detach animations run as coroutines on this object, and activeMerges lets a detach stop a rock's
 * running merge.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CollisionManager : SceneSingleton<CollisionManager>
{
    #region 事件

    /// <summary>
    /// 计算碰撞后伤害
    /// </summary>
    /// <remarks>
    /// 如果这个事件当中修改了 targetLoseMass 或者 attackerLoseMass
    /// 说明是想要修改伤害。这种情况下
    /// createRockMass 的值不会像 OnAfterApplyCollision 事件当中一样自动修改
    /// 如果需要同样效果也修改掉落岩石数量，请修改 createRockMass 
    /// </remarks>
    public static Action<CollisionContext> OnAfterCalculateDamege;

    /// <summary>
    /// 处理碰撞后
    /// </summary>
    /// <remarks>
    /// 如果这里修改 targetLoseMass 或者 attackerLoseMass
    /// 可以改变造成的伤害，但是不修改 createRockMass，说明岩石数量不变
    /// 要改掉落岩石数量的话，修改 createRockMass
    /// 不建议当时修改碰撞后造成伤害，建议使用 OnAfterCalculateDamege
    /// 这个事件用来做一些事情，比如法术啥的
    /// </remarks>
    public static Action<CollisionContext> OnAfterApplyCollision;

    #endregion

    #region 碰撞逻辑
    /// <summary>
    /// 是否允许两颗陨石合并
    /// </summary>
    bool meteoriteMerge = true;

    /// <summary>
    /// Pool of contexts: InitEvent takes one or makes a new one, and RecycleContext puts it back,
    /// so a context given to listeners is reused by a later collision.
    /// </summary>
    private Queue<CollisionContext> collisionContexts = new Queue<CollisionContext>();

    /// <summary>
    /// Subscribed in Start and removed in OnDisable. Once the player's new level has a type ranked
    /// past 星环, rocks touching a 陨石 go to EatRock instead of merging. Only Start sets the flag back
    /// to true.
    /// </summary>
    void OnPlayerLevelUp(LevelData oldLevel, LevelData newLevel)
    {
        if (newLevel.celestialType > CelestialType.星环)
        {
            meteoriteMerge = false;
        }
    }

    /// <summary>
    /// 天体快速合并中
    /// </summary>
    /// <remarks>
    /// 比如碎石、陨石撞击后要合并的时候
    /// </remarks>
    Dictionary<CelestialEntity, Coroutine> activeMerges = new Dictionary<CelestialEntity, Coroutine>();


    void Start()
    {
        // Merging is allowed again before listening for the level-ups that may switch it off.
        meteoriteMerge = true;
        LevelManager.Instance.onPlayerTriggerLevelUp += OnPlayerLevelUp;
    }

    void OnDisable()
    {
        LevelManager.Instance.onPlayerTriggerLevelUp -= OnPlayerLevelUp;
    }

    /// <summary>
    /// Entry point for one contact, where the checks run in order and the first match wins. After
    /// the filters, controller-less bodies go to HandleFoodCollision, then 陨石 attackers go to their
    /// handler, then 黑洞 on either side, and everything else goes to GeneralCollision.
    /// </summary>
    public void HandleCollision(CelestialEntity attacker, CelestialEntity target, Collision collision)
    {
        // 无效对象
        if (attacker == null || target == null)
        {
            return;
        }

        // 自己不碰自己
        if (attacker == target)
        {
            return;
        }

        // 只有可碰撞的碰撞才有效
        if (!attacker.useCollision || !target.useCollision)
        {
            return;
        }

        // Keeps only the call where the attacker's type ranks no higher than the target's. If the
        // same pair arrives twice with its roles swapped, exactly one of the two calls passes this
        // check and the next one: the lower type, or for equal types the lower instance ID.
        if (attacker.celestialType > target.celestialType)
        {
            // 要么是碎石被陨石击中，然后碎石结算剩余被动画。这个逻辑是陨石碎石的合体
            // 要么是被黑洞碰撞，高等级找低等级来处理，就只有黑洞结算物质损失的动画
            return;
        }

        // 相同的天体类型，可能被相同的陨石击中多次，要保证这个天体只结算一次逻辑
        if (attacker.celestialType == target.celestialType && attacker.GetInstanceID() >= target.GetInstanceID())
        {
            // 相同类型如果 instance 大于对方，就是等待对面来处理掉
            // 高等级找低等级来处理
            // 同等级 instance 低的处理
            return;
        }

        // 第一类，参与碰撞的天体是碎石
        // 只有碎石和陨石被卷入主角身体的时候才会遇到 Controller 被移除的情况，通过 Controller 为 null
        // 就知道是空身体，解决这个情况
        if (attacker.controller == null)
        {
            // 被攻击的是碎石
            HandleFoodCollision(attacker, target, collision);
            return;
        }

        // Roles are swapped so that HandleFoodCollision always receives the controller-less body
        // as food.
        if (target.controller == null)
        {
            // 攻击者是碎石
            HandleFoodCollision(target, attacker, collision);
            return;
        }

        // 同一个星系的不会碰撞
        if (attacker.controller.celestialSystem == target.controller.celestialSystem
            && attacker.controller.celestialSystem != null)
        {
            // Bodies that share a non-null celestialSystem cause no mass change here.
            return;
        }


        // 陨石冲撞逻辑
        if (attacker.celestialType == CelestialType.陨石)
        {
            // The attacker's type is not above the target's here, so a 陨石 attacker meets a 陨石 or a
            // higher type.
            HandleMeteoriteCollision(attacker, target, collision);
            return;
        }

        // 黑洞卷入逻辑
        if (target.celestialType == CelestialType.黑洞)
        {
            // The 黑洞 is passed second in both branches, so HandleBlackHoleCollision always treats
            // the second argument as the absorber.
            HandleBlackHoleCollision(attacker, target, collision);
            return;
        }

        if (attacker.celestialType == CelestialType.黑洞)
        {
            // Reached only when the target isn't 黑洞, so the roles are swapped to keep the 黑洞
            // second.
            HandleBlackHoleCollision(target, attacker, collision);
            return;
        }

        // Takes every pair not matched above, with the lower type, or the lower instance ID, as
        // attacker.
        GeneralCollision(attacker, target, collision);
    }

    /// <summary>
    /// The sound plays before the controller check, so a rock touching another controller-less body
    /// still makes noise but changes no mass.
    /// </summary>
    void HandleFoodCollision(CelestialEntity food, CelestialEntity other, Collision collision)
    {
        // A non-碎石 body is only logged and then still handled as food below.
        if (food.celestialType != CelestialType.碎石)
        {
            // 只有碎石和陨石被卷入主角身体的时候才会遇到 Controller 被移除的情况，通过 Controller 为 null
            // 就知道是空身体，这个情况只会处理碎石，陨石被卷入之后会被 detach 出来，不像碎石那样处理掉销毁
            Debug.LogError("遇到非碎石天体 Controller 被移除的情况 = > " + food.gameObject.name);
        }

        Vector3 point = collision.GetContact(0).point;
        // Volume grows with impulse but is floored at 0.1: an impulse of 20 gives 2, while 0.4
        // gives 0.04, which is raised to 0.1. No sound plays off screen or when the other body's
        // type is 矮星 or higher.
        if (ScreenTool.IsInsideScreen(point) && other.celestialType < CelestialType.矮星)
        {
            SoundManager.PlaySoundAtPoint
                (SoundManager.Instance.database.GetRandomClip("Rock"), point)
                .volume = Mathf.Max(collision.impulse.magnitude * 0.1f, 0.1f);
        }

        if (other.controller == null)
        {
            return;
        }

        // 位于陨石上的碎石
        if (other.celestialType == CelestialType.陨石 && meteoriteMerge)
        {
            // Merging depends on meteoriteMerge. Once OnPlayerLevelUp clears it, the rock goes to
            // EatRock instead.
            MeteoriteMergeRock(food, other, collision);
            return;
        }

        EatRock(food, other, collision);
    }

    /// <summary>
    /// Any on-screen contact plays the impact sound. After that, 陨石 against 陨石 detaches surface
    /// pieces, 陨石 against 小行星 fragments, and anything else takes the general path with the 陨石 as
    /// attacker.
    /// </summary>
    void HandleMeteoriteCollision(CelestialEntity meteorite, CelestialEntity other, Collision collision)
    {
        Vector3 point = collision.GetContact(0).point;
        if (ScreenTool.IsInsideScreen(point))
        {
            SoundManager.PlaySoundAtPoint
                (SoundManager.Instance.database.GetRandomClip("Rock"), point)
                .volume = Mathf.Max(collision.impulse.magnitude * 0.1f, 0.1f);
        }

        // 陨石相撞，彼此分裂
        if (other.celestialType == CelestialType.陨石)
        {
            MeteoriteDetach(meteorite, other, collision);
            return;
        }

        // 参与陨石运动，执行撞击逻辑
        if (other.celestialType == CelestialType.小行星)
        {
            MeteoriteFragment(meteorite, other, collision);
            return;
        }

        GeneralCollision(meteorite, other, collision);
    }

    /// <summary>
    /// The 黑洞 gains the smaller of the two attacks, while the other body loses the 黑洞's full
    /// attack, or is swallowed if that would take it under its minMass. Example: attack 5 against a
    /// 黑洞 with attack 12, at mass 100 and minMass 10 the 黑洞 gains 5 and the body drops to 88; at
    /// mass 20 the body is swallowed instead. No event fires here.
    /// </summary>
    void HandleBlackHoleCollision(CelestialEntity attacker, CelestialEntity blackHole, Collision collision)
    {
        if (attacker.celestialType == CelestialType.黑洞)
        {
            // 两个黑洞
            HandleTwoBlackHoleCollision(attacker, blackHole, collision);
            return;
        }
        // 岩石和黑洞接触，被黑洞吸收（物理损失）
        int attackAttacker = attacker.attack;
        int attachTarget = blackHole.attack;

        // 这里是为了处理当主体是大的陨石，小的黑洞撞上去的时候，别让损失的物质大于黑洞的物质
        int loseAttackerMass = Mathf.Min(attackAttacker, attachTarget);

        // 增加“黑洞”质量
        blackHole.controller.AddMass(loseAttackerMass);

        // 降低主体质量
        if (attacker.mass - attachTarget < attacker.controller.minMass)
        {
            // 主体被黑洞吞没
            StartCoroutine(MergeAndFadeout(attacker, blackHole, collision));
        }
        else
        {
            // 主体损失物质
            attacker.controller.LoseMass(attachTarget);
        }

        // 用于和相同质量的黑洞碰撞处理保持统一
        EffectManager.Instance.PlayGravityWave(collision.contacts[0].point);
    }

    /// <summary>
    /// The mean of both attacks is split by mass share. Attacks 10 and 20 give 15; masses 100 and
    /// 200 then give lossA = round(15·100/300) = 5 and lossB = round(15 − 5) = 10. Listeners may
    /// change both values before they are used.
    /// </summary>
    void HandleTwoBlackHoleCollision(CelestialEntity a, CelestialEntity b, Collision collision)
    {
        float totalAttack = (a.attack + b.attack) * 0.5f;
        int lossA = Mathf.RoundToInt(totalAttack * a.mass / (a.mass + b.mass));
        int lossB = Mathf.RoundToInt(totalAttack - lossA);

        // 事件
        CollisionContext context = InitEvent(a, b, collision);
        context.attackerLoseMass = lossA;
        context.targetLoseMass = lossB;
        OnAfterCalculateDamege?.Invoke(context);

        lossA = context.attackerLoseMass;
        lossB = context.targetLoseMass;

        // 降低主体质量
        if (a.mass - lossA < a.controller.minMass || b.mass - lossB < b.controller.minMass)
        {
            // 质量不足的一方被另一方吞没
            if (a.mass - lossA < a.controller.minMass)
            {
                // a is checked first, so a is swallowed even when both would fall short. The
                // survivor loses no mass in this branch.
                StartCoroutine(MergeAndFadeout(a, b, collision));
            }
            else
            {
                StartCoroutine(MergeAndFadeout(b, a, collision));
            }
        }
        else
        {
            a.controller.LoseMass(lossA);
            b.controller.LoseMass(lossB);
        }

        // 用于和碎石黑洞碰撞处理保持统一，这里的 contacts 跟和 collision.contacts[0] 一样
        EffectManager.Instance.PlayGravityWave(collision.contacts[0].point);
    }

    /// <summary>
    /// The gain is the rock's mass clamped to between 0.1% and 0.5% of the eater's maxMass, each
    /// bound rounded up. Example: maxMass 10000 gives 10 to 50, so a rock of mass 3 adds 10 and one
    /// of 80 adds 50. The mass is added at once, before the rock fades.
    /// </summary>
    void EatRock(CelestialEntity rock, CelestialEntity target, Collision collision)
    {
        int min = Mathf.CeilToInt(target.controller.maxMass * 0.001f); // 千分之一质量
        int max = Mathf.CeilToInt(target.controller.maxMass * 0.005f); // 千分之五质量
        int loseMass = Mathf.Clamp(rock.mass, min, max); // 碎石质量范围
        // 伴星增加“碎石”物质
        target.controller.AddMass(loseMass);

        StartCoroutine(MergeAndFadeout(rock, target, collision));
    }

    /// <summary>
    /// Unlike EatRock, the full rock mass is added. topEntity records the receiving 陨石 so that
    /// MeteoriteDetach can subtract the same mass later, and the coroutine is stored so that a
    /// detach can stop the slide.
    /// </summary>
    void MeteoriteMergeRock(CelestialEntity rock, CelestialEntity meteorite, Collision collision)
    {
        // 陨石增加“碎石”物质
        meteorite.controller.AddMass(rock.mass);

        // 由于碎石无父级，增加层级关系
        rock.topEntity = meteorite;

        activeMerges[rock] = StartCoroutine(RockMergeToMeteorite(rock, meteorite, collision));
    }

    /// <summary>
    /// 陨石碎片剥落
    /// </summary>
    void MeteoriteDetach(CelestialEntity attacker, CelestialEntity target, Collision collision)
    {
        // 获取接触的部分
        HashSet<Collider> contactColliders = new HashSet<Collider>();
        // Only contacts with separation zero or less, touching or overlapping, count, and both
        // colliders of each such contact are kept.
        foreach (var contact in collision.contacts)
        {
            if (contact.separation > 0)
            {
                continue;
            }
            contactColliders.Add(contact.thisCollider);
            contactColliders.Add(contact.otherCollider);
        }

        // 一部分陨石发生分离
        HashSet<CelestialEntity> detachRocks = new HashSet<CelestialEntity>();

        foreach (var item in contactColliders)
        {
            // The entity sits on each collider's parent. That entity and every entity under it are
            // collected, since GetComponentsInChildren includes the object itself.
            CelestialEntity asteroid = item.transform.parent.GetComponent<CelestialEntity>();
            if (asteroid != null)
            {
                // 保证孙陨石不会被删除
                detachRocks.Add(asteroid);
                foreach (var child in asteroid.GetComponentsInChildren<CelestialEntity>())
                {
                    detachRocks.Add(child);
                }
            }
        }

        // The two colliding bodies themselves are never detached, only what is attached to them.
        if (detachRocks.Contains(attacker))
        {
            detachRocks.Remove(attacker);
        }
        if (detachRocks.Contains(target))
        {
            detachRocks.Remove(target);
        }


        foreach (var rock in detachRocks)
        {
            // 陨石本身不分离，只分离附着在上面的其他天体
            if (rock.celestialType == CelestialType.陨石)
            {
                // 陨石 entries are skipped here but stay in the set, so RockDetachFromMeteorite
                // still restores them after the delay.
                continue;
            }

            // 陨石中的碎石会有合并效果，造成 DOMove 似的动画
            // 陨石撞击撞飞碎石的时候要停掉这个动画
            Coroutine process;
            if (activeMerges.TryGetValue(rock, out process))
            {
                // Stopping the merge keeps RockMergeToMeteorite from moving or reparenting the
                // piece after it has been freed.
                StopCoroutine(process);
            }

            // 恢复到上层陨石的质量
            // 后续只对陨石表面进行检测判断
            if (rock.topEntity != null && rock.topEntity.controller != null)
            {
                // Gives back the mass that MeteoriteMergeRock added; this must happen before
                // topEntity is cleared below.
                rock.topEntity.controller.LoseMass(rock.mass);
            }

            // 跟陨石脱离父子关系
            rock.topEntity = null;
            // Interaction and the gravity trigger stay off until RockDetachFromMeteorite turns
            // them back on.
            rock.transform.parent = null;
            rock.DisableInteract();
            rock.ResetRigidbody();
            rock.SetState(CelestialState.Detach);
            rock.gravityBody.gravityTrigger.enabled = false;
        }

        // 协程归位
        StartCoroutine(RockDetachFromMeteorite(detachRocks));

        Debug.Log($"陨石 {attacker.name} 撞击了其他陨石 {target.name}，双方撞击部分分离");
    }

    /// <summary>
    /// 陨石碎片化逻辑
    /// </summary>
    /// <param name="meteorite">参与尘埃碎片化的陨石</param>
    /// <param name="asteroid">只运动的陨石</param>
    void MeteoriteFragment(CelestialEntity meteorite, CelestialEntity asteroid, Collision collision)
    {
        // 计算影响的体积并应用损失
        float lossFactor = meteorite.mass * 1.0f / (meteorite.mass + asteroid.mass);
        // The 小行星 loses its mass scaled by the 陨石's share of the combined mass, rounded up, and
        // rocks are made for that loss plus the whole 陨石 mass. Example: 陨石 20 and 小行星 80 give a
        // factor of 0.2, a loss of 16 and 36 mass of rocks.
        int lossMass = Mathf.CeilToInt(asteroid.mass * lossFactor);
        asteroid.controller.LoseMass(lossMass);

        // 岩石生成
        RockManager.Instance.CreateRocks(collision, lossMass + meteorite.mass);

        // The 陨石's mass has gone into the rocks, so the 陨石 itself is removed.
        EffectManager.Instance.PlayTinyExplosion(meteorite.transform.position);

        // 为了快速合并动画，直接回收掉最为流畅
        meteorite.Dead();
    }

    #endregion

    #region 辅助协程

    /// <summary>
    /// 漩涡升起效果
    /// </summary>
    IEnumerator MergeAndFadeout(CelestialEntity food, CelestialEntity target, Collision collision)
    {
        // Physics and interaction are switched off before the animation, and parenting makes the
        // body follow the target while it fades.
        food.RemoveRigidbody();
        food.DisableInteract();
        food.SetState(CelestialState.Merge);
        food.transform.parent = target.transform;
        Vector3 fromSize = food.transform.localScale;
        float lerp = 0;
        // Takes about one second of scaled time and stalls while Time.timeScale is 0. Each frame
        // lerps from the current position with a growing factor, so the body speeds up and lands
        // on the target when lerp reaches 1.
        while (lerp < 1)
        {
            lerp += Time.deltaTime;
            food.transform.position = Vector3.Lerp(food.transform.position, target.transform.position, lerp);
            food.transform.localScale = Vector3.Lerp(fromSize, Vector3.zero, lerp);
            yield return null;
        }
        food.Dead();
    }

    /// <summary>
    /// 陨石里的碎石补充到陨石内
    /// </summary>
    IEnumerator RockMergeToMeteorite(CelestialEntity rock, CelestialEntity target, Collision collision)
    {
        rock.RemoveRigidbody();
        rock.DisableInteract();
        rock.SetState(CelestialState.Merge);
        // The rock is parented to the hit collider, and its destination is kept in that collider's
        // local space, so the slide follows the 陨石 as it moves.
        rock.transform.parent = collision.collider.transform;

        // 获取目标插值点
        Vector3 destPos = collision.collider.ClosestPoint(rock.transform.position);
        // 需要转为局部坐标
        destPos = rock.transform.parent.InverseTransformPoint(destPos);

        float lerp = 0f;
        Vector3 posFrom = rock.transform.localPosition;
        while (lerp < 1f)
        {
            // At half speed the slide takes about two seconds of scaled time.
            lerp += Time.deltaTime * 0.5f;
            // 插值到目标陨石表面的位置
            rock.transform.localPosition = Vector3.Lerp(posFrom, destPos, lerp);
            yield return null;
        }

        // 获取两个碰撞体
        Collider colliderA = rock.entityCollider; // 小一点的陨石
        Collider colliderB = target.entityCollider; // 大陨石

        // 计算两个碰撞体的重叠部分
        Bounds overlappingBounds = colliderA.bounds;
        // 计算碰撞法线和碰撞深度
        if (overlappingBounds.Intersects(colliderB.bounds)
            && Physics.ComputePenetration(
                colliderA,
                colliderA.transform.position,
                colliderA.transform.rotation,
                colliderB,
                colliderB.transform.position,
                colliderB.transform.rotation,
                out Vector3 direction, out float distance))
        {
            // The rock is moved to the 陨石 root only if its collider really overlaps the 陨石's after
            // the slide; otherwise it stays under the hit collider's transform.
            rock.transform.parent = target.transform;
        }
        // Dropping the finished merge means MeteoriteDetach no longer tries to stop it.
        if (activeMerges.ContainsKey(rock))
        {
            activeMerges.Remove(rock);
        }
    }

    /// <summary>
    /// Waits one second of scaled time, then returns every piece in the set to Normal with
    /// interaction and the gravity trigger back on.
    /// </summary>
    IEnumerator RockDetachFromMeteorite(HashSet<CelestialEntity> rocks)
    {
        // 先持续几秒，作为滑出动画
        yield return new WaitForSeconds(1.0f);
        foreach (var rock in rocks)
        {
            // 然后恢复状态展示碰撞逻辑表现
            rock.SetState(CelestialState.Normal);
            rock.EnableInteract();
            rock.gravityBody.gravityTrigger.enabled = true;
        }
    }

    #endregion

    /// <summary>
    /// 通用的撞击逻辑
    /// </summary>
    void GeneralCollision(CelestialEntity attacker, CelestialEntity target, Collision collision)
    {
        // 伤害事件
        CollisionContext context = InitEvent(attacker, target, collision);

        // Each side loses the other's attack, and the rocks come to twice the smaller loss.
        // Example: attacks 8 and 3 mean the target loses 8, the attacker loses 3, and 6 mass of
        // rocks are made.
        context.targetLoseMass = attacker.attack;
        context.attackerLoseMass = target.attack;

        // 损耗质量计算和岩石生成
        context.createRockMass = Mathf.Min(context.targetLoseMass, context.attackerLoseMass) * 2;

        // 行星系统需要额外伤害计算
        if (attacker.controller.celestialSystem != null)
        {
            // Only the target's loss is replaced, and only after createRockMass was taken, so the
            // rock amount still follows the two original attacks.
            context.targetLoseMass = attacker.controller.celestialSystem.mainCelestial.celestialEntity.attack;
        }

        // 伤害计算前事件
        OnAfterCalculateDamege?.Invoke(context);

        // 伤害处理
        ApplyCollision(context);
    }

    void ApplyCollision(CollisionContext context)
    {
        // Fires before any mass is removed, so listeners can still change all three values, and
        // what they leave is applied below.
        OnAfterApplyCollision?.Invoke(context);

        // 应用限定在碰撞处理逻辑，如果需要检测或进行则在前处理事件进行检测
        context.target.controller.LoseMass(context.targetLoseMass);
        context.attacker.controller.LoseMass(context.attackerLoseMass);

        EffectManager.Instance.PlayHitExplosion(context.collision);

        RockManager.Instance.CreateRocks(context.collision, context.createRockMass);

        // The context is refilled by the next InitEvent, so listeners must not keep it.
        RecycleContext(context);
    }


    #region 碰撞事件处理

    /// <summary>
    /// Every field is reset here, the numbers included, because RecycleContext clears only the
    /// references.
    /// </summary>
    CollisionContext InitEvent(CelestialEntity attacker, CelestialEntity target, Collision collision)
    {
        CollisionContext context;
        if (collisionContexts.Count > 0)
        {
            context = collisionContexts.Dequeue();
        }
        else
        {
            context = new CollisionContext();
        }
        context.attacker = attacker;
        context.target = target;
        context.collision = collision;
        context.attackerLoseMass = 0;
        context.targetLoseMass = 0;
        context.createRockMass = 0;
        context.onApplyCollision = null;
        return context;
    }

    void RecycleContext(CollisionContext context)
    {
        context.attacker = null;
        context.target = null;
        context.collision = null;
        context.onApplyCollision = null;
        collisionContexts.Enqueue(context);
    }

    #endregion
}
