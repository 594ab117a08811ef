/*
 * Ring talent effect that adds half again to the mass lost on the other side of any collision
 * involving this controller's entity. It shows the extra amount as yellow text. The effect ends
 * itself when the player levels up out of 矮行星.
 */
using UnityEngine;

public class RingEffect : BehaviorEffect
{
    private Panel_Play panel;

    public override void StartEffect()
    {
        // Static event: StopEffect must unsubscribe, or the handler stays attached after this
        // effect ends.
        CollisionManager.OnAfterApplyCollision += OnCalculateDamege;
        LevelManager.Instance.onPlayerTriggerLevelUp += OnPlayerLevelUp;

        panel = PanelManager.Instance.GetPanel<Panel_Play>();
    }

    public override void StopEffect()
    {
        CollisionManager.OnAfterApplyCollision -= OnCalculateDamege;
        if (LevelManager.HasInstance)
        {
            LevelManager.Instance.onPlayerTriggerLevelUp -= OnPlayerLevelUp;
        }

        panel = null;
        gameObject.SetActive(false);
    }

    private void OnCalculateDamege(CollisionContext context)
    {
        if (context.attacker == controller.celestialEntity)
        {
            // Rounds half of the loss, so a loss of 10 adds 5, making 15.
            var extra = Mathf.RoundToInt(context.targetLoseMass * 0.5f);
            context.targetLoseMass += extra;
            panel.ShowHPText(context.collision.contacts[0].point, extra.ToString(), new(1, 1, 0, 1));
        }
        else if (context.target == controller.celestialEntity)
        {
            var extra = Mathf.RoundToInt(context.attackerLoseMass * 0.5f);
            context.attackerLoseMass += extra;
            panel.ShowHPText(context.collision.contacts[0].point, extra.ToString(), new(1, 1, 0, 1));
        }
    }

    private void OnPlayerLevelUp(LevelData oldLevel, LevelData newLevel)
    {
        if (oldLevel.celestialType == CelestialType.矮行星)
        {
            StopEffect();
        }
    }
}
