/*
 * Shows the end-of-game result: the achievement that ended the run picks a victory or failure text
 * and box, then a coroutine darkens the background before fading in the panel content. The retry
 * and hall buttons ignore clicks until the content is mostly visible, then restart the game or
 * quit to the hall.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Panel_Result : BasePanel
{
    #region Properties

    [SerializeField]
    private CanvasGroup canvasGroup;
    [SerializeField]
    private Image backgroundImage;
    [SerializeField]
    private float fadeinSeconds = 3;
    [SerializeField]
    private float fadeSpeed = 0.3f;
    [SerializeField]
    private LanguageText victoryText;
    [SerializeField]
    private LanguageText failedText;

    [SerializeField]
    private GameObject victoryBox;
    [SerializeField]
    private GameObject failedBox;

    [SerializeField]
    private GameObject achievementTips;

    private bool useButton;

    #endregion

    #region Methods

    #region Mono

    private void OnEnable()
    {
        achievementTips.SetActive(false);
    }

    #endregion
    public void ShowResult(AchievementID achievementID)
    {
        bool isVictory = true;
        // Any ID not listed counts as a victory and keeps the victory text already set.
        switch (achievementID)
        {
            case AchievementID.ACH_ATOM:
                victoryText.SetTextKey("panel_result_victory_atom");
                break;
            case AchievementID.ACH_BORDER:
                failedText.SetTextKey("panel_result_faild_blackhole");
                isVictory = false;
                break;
            case AchievementID.ACH_FAILED:
                failedText.SetTextKey("panel_result_faild_explosion");
                isVictory = false;
                break;
            case AchievementID.ACH_GOD:
                victoryText.SetTextKey("panel_result_victory_universe");
                break;
            case AchievementID.ACH_LIFE:
                victoryText.SetTextKey("panel_result_victory_galaxy");
                break;
        }
        victoryBox.SetActive(isVictory);
        failedBox.SetActive(!isVictory);

        StartCoroutine(Fadein());
    }

    /// <summary>
    /// The background fades from clear to nearly opaque black, then the content fades in; each
    /// phase lasts 1 / fadeSpeed seconds, about 3.3 seconds at 0.3.
    /// </summary>
    private IEnumerator Fadein()
    {
        backgroundImage.color = Color.clear;
        canvasGroup.alpha = 0;
        useButton = false;

        float lerp = 0;
        while (lerp < 1)
        {
            lerp += Time.deltaTime * fadeSpeed;
            backgroundImage.color = Color.Lerp(Color.clear, new Color(0, 0, 0, 0.99f), lerp);
            yield return null;
        }

        useButton = true;
        lerp = 0;
        while (lerp < 1)
        {
            lerp += Time.deltaTime * fadeSpeed;
            canvasGroup.alpha = lerp;
            yield return null;
        }
    }

    public void ButtonRetry()
    {
        // Clicks count only once the content is at least 80% faded in, about 2.7 seconds into the
        // second phase at fadeSpeed 0.3.
        if (canvasGroup.alpha < 0.8f)
        {
            return;
        }
        SoundManager.Instance.PlayOnClick(false);
        GameController.Instance.RestartGame();
    }

    public void ButtonHall()
    {
        if (canvasGroup.alpha < 0.8f)
        {
            return;
        }
        SoundManager.Instance.PlayOnClick(false);
        GameController.Instance.QuitGame();
    }

    #endregion
}
