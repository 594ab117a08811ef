/*
 * Waits for the player's next completed level-up, then sets the controller's mass to 1.2 times the
 * new level's default mass, rounded (default 500 becomes 600). It then stops itself, so it applies
 * once.
 */
using UnityEngine;

/// <summary>
/// 蓝巨星特效
/// </summary>
public class BlueSupergiantEffect : BehaviorEffect
{
    private float massMultipler = 1.2f;
    public override void StartEffect()
    {
        LevelManager.Instance.onPlayerLevelUpCompleted += OnPlayerLevelUpCompleted;
    }

    public override void StopEffect()
    {
        if (LevelManager.HasInstance)
        {
            LevelManager.Instance.onPlayerLevelUpCompleted -= OnPlayerLevelUpCompleted;
        }
        gameObject.SetActive(false);
    }
    private void OnPlayerLevelUpCompleted(LevelData oldLevel, LevelData newLevel)
    {
        float lastMass = newLevel.defaultMass * massMultipler;
        controller.mass = Mathf.RoundToInt(lastMass);
        StopEffect();
    }

}
