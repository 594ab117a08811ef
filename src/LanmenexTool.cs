/*
 * Hidden shortcut: after X, C and J are pressed in order, a digit key from 1 to 9 resumes the game
 * and applies the matching level's data to the player's celestial; the sequence then resets.
 */
using System.Collections;
using UnityEngine;

public class LanmenexTool : MonoBehaviour
{
    int keyIndex = 1;

    /// <summary>
    /// Polling starts only when a player exists; otherwise keyIndex keeps its start value of 1 and
    /// nothing runs.
    /// </summary>
    void OnEnable()
    {
        if(PlayerController.HasInstance)
        {
            keyIndex = 0;
            StartCoroutine(CheckInput());
        }
    }

    void OnDisable()
    {
        keyIndex = 0;
    }

    IEnumerator CheckInput()
    {
        while (gameObject.activeInHierarchy)
        {
            CheckKeys();
            CheckLevel();
            yield return null;
        }
    }

    /// <summary>
    /// The checks run from the last step back to the first, so one frame advances at most one step.
    /// In forward order, holding X, C and J together would jump from 0 to 3 in one frame. GetKey
    /// means a held key counts.
    /// </summary>
    void CheckKeys()
    {
        if (keyIndex == 2 && Input.GetKey(KeyCode.J))
        {
            SoundManager.Instance.PlayOnClick();
            keyIndex = 3;
        }
        if (keyIndex == 1 && Input.GetKey(KeyCode.C))
        {
            SoundManager.Instance.PlayOnClick();
            keyIndex = 2;
        }
        if (keyIndex == 0 && Input.GetKey(KeyCode.X))
        {
            SoundManager.Instance.PlayOnClick();
            keyIndex = 1;
        }
    }

    /// <summary>
    /// Only state 3 reacts. GetKeyDown fires once per press, and each branch returns, so one digit
    /// is handled per frame and the lowest wins.
    /// </summary>
    void CheckLevel()
    {
        if (keyIndex != 3)
            return;

        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            LevelChange(CelestialType.小行星);
            return;
        }

        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            LevelChange(CelestialType.矮行星);
            return;
        }

        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            LevelChange(CelestialType.岩石行星);
            return;
        }

        if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            LevelChange(CelestialType.气态行星);
            return;
        }

        if (Input.GetKeyDown(KeyCode.Alpha5))
        {
            LevelChange(CelestialType.矮星);
            return;
        }

        if (Input.GetKeyDown(KeyCode.Alpha6))
        {
            LevelChange(CelestialType.恒星);
            return;
        }

        if (Input.GetKeyDown(KeyCode.Alpha7))
        {
            LevelChange(CelestialType.巨星);
            return;
        }

        if (Input.GetKeyDown(KeyCode.Alpha8))
        {
            LevelChange(CelestialType.超巨星);
            return;
        }

        if (Input.GetKeyDown(KeyCode.Alpha9))
        {
            LevelChange(CelestialType.中子星);
            return;
        }
    }

    /// <summary>
    /// Resets to 0 first, so the whole key sequence must be typed again before another jump.
    /// </summary>
    void LevelChange(CelestialType celestialType)
    {
        keyIndex = 0;
        SoundManager.Instance.PlayOnClick();
        GameController.Instance.CancelPause();

        LevelData levelData = LevelManager.Instance.GetLevel(celestialType);
        PlayerController.Instance.celestial.celestialLevel.LanmenexLevelUp(levelData);
    }
}
