/*
 * Cuts the mass the controller's entity loses in a collision by a fifth of what the other side
 * loses, shows that amount at the first contact point, and stops on leveling up out of 矮行星.
 */
using UnityEngine;

public class LavaPlanetEffect : BehaviorEffect {
    private Panel_Play panel;
    public override void StartEffect() {
        CollisionManager.OnAfterApplyCollision += OnCalculateDamege;
        LevelManager.Instance.onPlayerTriggerLevelUp += OnPlayerLevelUp;
        panel = PanelManager.Instance.GetPanel<Panel_Play>();
    }
    
    public override void StopEffect() {
        CollisionManager.OnAfterApplyCollision -= OnCalculateDamege;
        if (LevelManager.HasInstance) {
            LevelManager.Instance.onPlayerTriggerLevelUp -= OnPlayerLevelUp;
        }
        panel = null;
        gameObject.SetActive(false);
    }

    private void OnCalculateDamege(CollisionContext context) {
        if (context.attacker == controller.celestialEntity && context.attacker.isActiveAndEnabled) {
            // With the entity as attacker and a target loss of 13, newLose is RoundToInt(2.6) = 3,
            // so the attacker's recorded loss drops by 3; the target branch does the same with the
            // roles swapped.
            int newLose = Mathf.RoundToInt(context.targetLoseMass * 0.2f);
            context.attackerLoseMass -= newLose;
            panel.ShowHPText(context.collision.contacts[0].point, newLose);
        } else if(context.target == controller.celestialEntity && context.target.isActiveAndEnabled) {
            int newLose = Mathf.RoundToInt(context.attackerLoseMass * 0.2f);
            context.targetLoseMass -= newLose;
            panel.ShowHPText(context.collision.contacts[0].point, newLose);
        }
    }
    
    private void OnPlayerLevelUp(LevelData oldLevel, LevelData newLevel) {
        if (oldLevel.celestialType == CelestialType.矮行星) {
            StopEffect();
        }
    }
}
