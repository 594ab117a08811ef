/*
 * Talent effect that gives this controller's entity a 50% chance per collision as attacker to add
 * half again to the target's mass loss. A hit plays an explosion effect and shows a yellow "+"
 * text. The effect stops when the player levels up into 中子星.
 */
using UnityEngine;

public class YellowSupergiantEffect : BehaviorEffect
{
    private Panel_Play panel;

    public override void StartEffect()
    {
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

        gameObject.SetActive(false);
    }

    private void OnCalculateDamege(CollisionContext context)
    {
        if (context.attacker == controller.celestialEntity)
        {
            // Random.value lies in [0, 1], so this passes about half the time.
            if (Random.value < 0.5f)
            {
                // A target loss of 20 adds 10, for 30 in total.
                var extra = Mathf.RoundToInt(context.targetLoseMass * 0.5f);
                context.targetLoseMass += extra;
                EffectManager.Instance.PlaySmallExplosion(context.collision.contacts[0].point);
                panel.ShowHPText(context.collision.contacts[0].point, "+" + extra.ToString(), new(1, 1, 0, 1));
            }
        }
        else if (context.target == controller.celestialEntity)
        {
            if (Random.value < 0.5f)
            {
                var extra = Mathf.RoundToInt(context.targetLoseMass * 0.9f);
                context.targetLoseMass += extra;
                EffectManager.Instance.PlayExplosion(context.collision.contacts[0].point);
                panel.ShowHPText(context.collision.contacts[0].point, "+" + extra.ToString(), new(1, 1, 0, 1));
            }
        }
    }

    private void OnPlayerLevelUp(LevelData oldLevel, LevelData newLevel)
    {
        if (newLevel.celestialType == CelestialType.中子星)
        {
            StopEffect();
        }
    }
}
