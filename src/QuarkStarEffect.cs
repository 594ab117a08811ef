/*
 * When a collision involves the controller's entity, fires a burst of pooled rocks from the
 * contact point. Rocks aim at nearby entities within attackRadius first and at random spots near
 * the contact after that. Inactive rocks are reused, and new ones are cloned from the first rock,
 * which is hidden at start. Leveling up out of 中子星 stops it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class QuarkStarEffect : BehaviorEffect {
    [SerializeField] private float attackRadius = 11f;
    [SerializeField] private List<QuarkStarRock> quarkRocks;

    public override void StartEffect() {
        CollisionManager.OnAfterApplyCollision += OnApplyCollision;
        LevelManager.Instance.onPlayerTriggerLevelUp += OnPlayerLevelUp;
        quarkRocks[0].gameObject.SetActive(false);
    }
    
    public override void StopEffect() {
        CollisionManager.OnAfterApplyCollision -= OnApplyCollision;
        if(LevelManager.HasInstance) {
            LevelManager.Instance.onPlayerTriggerLevelUp -= OnPlayerLevelUp;
        }
        gameObject.SetActive(false);
    }
    
    private void OnApplyCollision(CollisionContext context) {
        if(context.attacker != controller.celestialEntity && context.target != controller.celestialEntity)
            return;
        List<CelestialEntity> targets = FindTargets();
        var point = context.collision.contacts[0].point;
        // Integer division, so attack 7 gives 3 damage per rock.
        int damage = controller.celestialEntity.attack / 2;
        // At least 8 rocks fly. With 3 targets, rocks 0 to 2 aim at those targets and the other 5
        // aim at random offsets within a unit circle in the XY plane around the contact point.
        // With 10 targets, 10 rocks fly, one at each.
        for (int i = 0, count = Mathf.Max(targets.Count, 8); i < count; i++) {
            var rock = quarkRocks.Where(r => !r.gameObject.activeSelf).FirstOrDefault();
            if (rock == null) {
                rock = Instantiate(quarkRocks[0], quarkRocks[0].transform.parent);
                quarkRocks.Add(rock);
            }
            var target = i < targets.Count ? targets[i].transform.position : point + (Vector3)Random.insideUnitCircle;
            rock.transform.position = point;
            rock.gameObject.SetActive(true);
            rock.Fire(target, damage);
        }
    }

    private List<CelestialEntity> FindTargets() {
        Collider[] attackCollider = Physics.OverlapSphere(controller.celestialEntity.transform.position, attackRadius);
        List<CelestialEntity> targets = new List<CelestialEntity>();
        foreach (var c in attackCollider) {
            var entity = c.GetComponent<CelestialEntity>();
            // Only components on the overlapping collider's own object count, and entities without
            // a controller or equal to the controller's entity are left out.
            if(entity!=null && entity.controller != null && entity != controller.celestialEntity) {
                targets.Add(entity);
            }
        }
        return targets;
    }

    private void OnPlayerLevelUp(LevelData oldLevel, LevelData newLevel) {
        if (oldLevel.celestialType == CelestialType.中子星) {
            StopEffect();
        }
    }
}
