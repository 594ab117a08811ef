/*
 * Runs a one-time catch tutorial, unless the FINISH_TUTORIAL PlayerPrefs key already exists. Start
 * subscribes to player level-up, and reaching a 岩石行星 level starts ShowTips. ShowTips shows the
 * arrow hint, waits for Q, spawns six entities around the player, then waits for Q and then E.
 * Finally it saves the flag and destroys the object, and hasCallback lets OnDestroy unsubscribe
 * only if Start subscribed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CatchTutorial : MonoBehaviour
{
    string FINISH_TUTORIAL = "FINISH_TUTORIAL";
    bool hasCallback = false;

    void Start()
    {
        if (PlayerPrefs.HasKey(FINISH_TUTORIAL))
        {
            // Returning here leaves hasCallback false, so OnDestroy skips unsubscribing a handler
            // that was never added.
            Destroy(gameObject);
            return;
        }

        LevelManager.Instance.onPlayerLevelUpCompleted += OnPlayerLevelUp;
        hasCallback = true;
    }

    void OnDestroy()
    {
        if (hasCallback)
        {
            hasCallback = false;
            LevelManager.Instance.onPlayerLevelUpCompleted -= OnPlayerLevelUp;
        }
    }

    void OnPlayerLevelUp(LevelData oldLevel, LevelData newLevel)
    {
        if (newLevel.celestialType == CelestialType.岩石行星)
        {
            StartCoroutine(ShowTips());
        }
    }

    void CreateEntity(CelestialType celestialType)
    {
        CelestialEntity self = PlayerController.Instance.celestial.celestialEntity;
        CelestialEntity entity = UnitSpawner.Instance.CreateEntity(celestialType);
        // The unit-circle point has length at most 1, and the integer Range returns 9 to 15. For
        // example, (0.5, 0) times 10 places the entity 5 units from the player.
        Vector3 randomPos = UnityEngine.Random.insideUnitCircle;
        entity.transform.position = self.transform.position + randomPos * UnityEngine.Random.Range(9, 16);
    }

    IEnumerator ShowTips()
    {
        yield return null;
        yield return null;
        PanelManager.Instance.GetPanel<Panel_Play>().ShowCatchArrow(true);
        // GetKeyDown is true only in the frame the key goes down, so each loop checks once per
        // frame until that press.
        while (true)
        {
            if (Input.GetKeyDown(KeyCode.Q))
                break;
            yield return null;
        }
        PanelManager.Instance.GetPanel<Panel_Play>().ShowCatchArrow(false);
        yield return null;
        yield return null;

        CreateEntity(CelestialType.小行星);
        CreateEntity(CelestialType.矮行星);
        CreateEntity(CelestialType.小行星);
        CreateEntity(CelestialType.矮行星);
        CreateEntity(CelestialType.小行星);
        CreateEntity(CelestialType.矮行星);

        PanelManager.Instance.GetPanel<Panel_Catch>().ShowArrowQ();
        while (true)
        {
            if (Input.GetKeyDown(KeyCode.Q))
                break;
            yield return null;
        }
        yield return null;
        yield return null;

        PanelManager.Instance.GetPanel<Panel_Catch>().ShowArrowE();
        while (true)
        {
            if (Input.GetKeyDown(KeyCode.E))
                break;
            yield return null;
        }
        // Saving the flag here makes Start destroy the object on every later run.
        PlayerPrefs.SetInt(FINISH_TUTORIAL, 1);
        PlayerPrefs.Save();
        PanelManager.Instance.GetPanel<Panel_Catch>().HideArrow();
        StopAllCoroutines();
        Destroy(gameObject);
    }
}
