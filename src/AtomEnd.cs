/*
 * Plays the atom ending in one coroutine started by GameOver. The player's celestial entity is
 * taken out of physics and interaction, scaled to zero over shrinkTime seconds and recycled. Then
 * ACH_ATOM is unlocked if it is still locked, and the result panel opens for it.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 原子结局：玩家天体缩小消失，解锁 ACH_ATOM 并显示结算
/// </summary>
public class AtomEnd : SceneSingleton<AtomEnd>
{
    [SerializeField] private float shrinkTime = 3f;

    public void GameOver()
    {
        StartCoroutine(ExecuteEffect());
    }

    private IEnumerator ExecuteEffect()
    {
        CelestialEntity cele = PlayerController.Instance.celestial.celestialEntity;
        if (cele != null)
        {
            // 不再参与碰撞和引力
            cele.RemoveRigidbody();
            cele.DisableInteract();

            Vector3 celeSize = cele.transform.localScale;
            float lerp = 0f;
            while (lerp < 1f)
            {
                // With shrinkTime 3 at 60 frames per second, lerp grows by about 0.0056 a frame
                // and passes 1 after roughly 180 frames.
                lerp += Time.deltaTime / shrinkTime;
                cele.transform.localScale = Vector3.Lerp(celeSize, Vector3.zero, lerp);
                yield return null;
            }
            cele.Recycle();
        }

        AchievementConfig achievement = AchievementManager.Instance.GetAchievement(AchievementID.ACH_ATOM);
        if (!achievement.saveData.isAchieved)
        {
            AchievementManager.Instance.UnlockAchievement(achievement);
        }
        PanelManager.Instance.OpenPanel<Panel_Result>().ShowResult(AchievementID.ACH_ATOM);
    }
}
