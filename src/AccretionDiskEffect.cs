/*
 * While the effect runs, a coroutine adds one hundredth of the controller's mass every waitSeconds
 * whenever the player input reports movement. A level-up listener ends the effect once the player
 * leaves a CelestialType.黑洞 level. StartEffect and StopEffect pair the coroutine with the
 * subscription, so both are released together.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 吸积盘效果
/// </summary>
public class AccretionDiskEffect : BehaviorEffect
{
    [SerializeField] private float waitSeconds = 3f;
    public override void StartEffect()
    {
        StartCoroutine(AddMass());
        LevelManager.Instance.onPlayerTriggerLevelUp += OnPlayerLevelUp;
    }

    public override void StopEffect()
    {
        StopAllCoroutines();
        if (LevelManager.HasInstance)
        {
            LevelManager.Instance.onPlayerTriggerLevelUp -= OnPlayerLevelUp;
        }
        gameObject.SetActive(false);
    }

    private IEnumerator AddMass()
    {
        bool isFinish = false;
        while (!isFinish)
        {
            //如果玩家在移动
            if (PlayerInputManager.Instance.IsMoving)
            {
                // Integer division: mass 250 adds 2, and any mass below 100 adds nothing.
                int change = controller.mass / 100;
                controller.AddMass(change);
            }
            yield return new WaitForSeconds(waitSeconds);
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
