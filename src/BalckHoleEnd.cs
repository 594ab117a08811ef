/*
 * Plays the ending sequence: GameOver starts two coroutines that run side by side on the same
 * frames. ExecuteEffect stops the camera stars and grows the absorb effect for 3 seconds. It then
 * shakes the main camera for 5 more seconds while the effect keeps growing and its audio fades
 * out, and at the end it hides the effect, restores the camera, enables the explosion, unlocks
 * ACH_GOD if needed and opens the result panel. Meanwhile AbsorbEvernthing detaches every active
 * CelestialEntity from physics, pulls each one toward this object while shrinking it, and then
 * recycles it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BalckHoleEnd : SceneSingleton<BalckHoleEnd>
{
    #region appear

    [SerializeField] private ParticleSystem cameraStars;
    [SerializeField] private ParticleSystem absorbEnergy;
    [SerializeField] private AudioSource absorbEnergyAudioSource;
    [SerializeField] private Transform absorbEnergyTransform;

    [SerializeField] private SupernovaExplosion explosion;

    /// <summary>
    /// Neither coroutine waits for the other. The absorb pull ends after about 5 seconds, while the
    /// effect runs for about 8 (3 + 5).
    /// </summary>
    public void GameOver()
    {
        StartCoroutine(ExecuteEffect());
        StartCoroutine(AbsorbEvernthing());
    }

    private IEnumerator ExecuteEffect()
    {
        cameraStars.Stop();

        absorbEnergy.gameObject.SetActive(true);
        absorbEnergyTransform.gameObject.SetActive(true);
        absorbEnergyAudioSource.gameObject.SetActive(true);
        absorbEnergyAudioSource.volume = 0.5f;
        // The first phase grows the scale from 0 to about 0.3 (3 × 0.1). The second phase's scale
        // starts at 0.3, so there is no jump between phases.
        var wait = 0.0f;
        while (wait < 3.0f)
        {
            wait += Time.deltaTime;
            absorbEnergyTransform.localScale = Vector3.one * wait * 0.1f;
            yield return null;
        }

        absorbEnergy.Stop();

        cameraStars.gameObject.SetActive(false);

        // The camera's local position is saved before the shake so it can be restored exactly
        // afterward.
        var cameraTr = Camera.main.transform;
        var cameraPos = cameraTr.localPosition;
        var lerp = 0.0f;
        while (lerp < 5f)
        {
            lerp += Time.deltaTime;
            // The shake radius grows with elapsed time: offsets reach up to 0.15 units at 2 s and
            // up to 0.375 at 5 s.
            cameraTr.localPosition = cameraPos + Random.insideUnitSphere * lerp * 0.075f;
            absorbEnergyTransform.localScale = Vector3.one * (lerp * 0.1f + 0.3f);
            if (lerp > 4f)
            {
                // During the last second the volume falls linearly from 0.5 to 0. For example,
                // lerp 4.5 gives 0.25.
                absorbEnergyAudioSource.volume = (5.0f - lerp) * 0.5f;
            }

            yield return null;
        }

        absorbEnergy.gameObject.SetActive(false);
        absorbEnergyTransform.gameObject.SetActive(false);
        absorbEnergyAudioSource.gameObject.SetActive(false);

        cameraTr.localPosition = cameraPos;

        explosion.gameObject.SetActive(true);


        // The achievement is unlocked only if it was not already achieved; the result panel opens
        // either way.
        var achievement = AchievementManager.Instance.GetAchievement(AchievementID.ACH_GOD);
        if (achievement.saveData.isAchieved == false)
            AchievementManager.Instance.UnlockAchievement(achievement);

        var panel = PanelManager.Instance.OpenPanel<Panel_Result>();
        panel.ShowResult(AchievementID.ACH_GOD);
    }

    #endregion

    #region absorb

    private IEnumerator AbsorbEvernthing()
    {
        var celestials = FindObjectsOfType<CelestialEntity>();
        Debug.LogError("找到 实体 = " + celestials.Length);
        var entities = new List<CelestialEntity>();
        foreach (var item in celestials)
        {
            // Only enabled, active entities are captured. Each one loses its controller's
            // GameObject, its Rigidbody and its gravity and collision handling, so physics no
            // longer acts against the scripted pull below.
            if (item.enabled && item.gameObject.activeInHierarchy)
            {
                entities.Add(item);
                if (item.controller != null)
                    Destroy(item.controller.gameObject);
                item.RemoveRigidbody();
                item.DisableInteract();
            }
        }

        var endSratScale = Vector3.one * 0.2f;
        var lerp = 0.0f;
        while (lerp < 1f)
        {
            // lerp rises by 0.2 per second, so the pull lasts about 5 seconds. Each frame lerps
            // from the current position with a growing factor, so the motion speeds up and the
            // entity lands on the target once lerp reaches 1.
            lerp += Time.deltaTime * 0.2f;
            // The target is read every frame, so the pull follows this object if it moves.
            var target = transform.position;
            foreach (var itemEntity in entities)
            {
                itemEntity.transform.position = Vector3.Lerp(itemEntity.transform.position, target, lerp);
                itemEntity.transform.localScale = Vector3.Lerp(itemEntity.transform.localScale, endSratScale, lerp);
            }

            yield return null;
        }

        foreach (var itemEntity in entities)
        {
            // Entities are recycled only after the pull finishes.
            itemEntity.Recycle();
        }
    }

    #endregion
}
