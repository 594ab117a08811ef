/*
 * Rewrites collisions between the controller's body and a CelestialType.黑洞 body after
 * CollisionManager has computed damage. The controller's body loses nothing, the other body loses
 * all of its mass, and the controller gains mass. The handler and the level-up listener are
 * removed when the player levels up from 黑洞.
 */
using UnityEngine;

/// <summary>
/// Boss效果
/// </summary>
public class BigBossEffect : BehaviorEffect
{
    public override void StartEffect()
    {
        CollisionManager.OnAfterCalculateDamege += OnCalculateDamege;
        LevelManager.Instance.onPlayerTriggerLevelUp += OnPlayerLevelUp;
    }
    public override void StopEffect()
    {
        CollisionManager.OnAfterCalculateDamege -= OnCalculateDamege;
        if (LevelManager.HasInstance)
        {
            LevelManager.Instance.onPlayerTriggerLevelUp -= OnPlayerLevelUp;
        }
        gameObject.SetActive(false);
    }
    /// <summary>
    /// 当计算伤害结果
    /// </summary>
    /// <param name="context"></param>
    private void OnCalculateDamege(CollisionContext context)
    {
        if (context.attacker == controller.celestialEntity)
        {
            if (context.target.celestialType == CelestialType.黑洞)
            {
                // Gain is the smaller of the two attack values: attacks 40 and 25 add 25 mass.
                int massAdd = Mathf.Min(context.attacker.attack, context.target.attack);
                controller.AddMass(massAdd);
                context.attackerLoseMass = 0;
                context.targetLoseMass = context.target.mass;
            }
        }
        else if (context.target == controller.celestialEntity)
        {
            // Mirror case with the roles swapped, so the rule holds whichever body is the
            // attacker.
            if (context.attacker.celestialType == CelestialType.黑洞)
            {
                int massAdd = Mathf.Min(context.attacker.attack, context.target.attack);
                controller.AddMass(massAdd);
                context.targetLoseMass = 0;
                context.attackerLoseMass = context.attacker.mass;
            }
        }
    }
    private void OnPlayerLevelUp(LevelData oldLevel, LevelData newLevel)
    {
        if (oldLevel.celestialType == CelestialType.黑洞)
        {
            StopEffect();
        }
    }
}
