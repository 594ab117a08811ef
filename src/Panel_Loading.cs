/*
 * Shows loading progress: on enable it resets the bar, picks a random tip and listens for
 * scene-load progress, and Fadeout lowers its alpha before running an optional callback and
 * closing the panel.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Panel_Loading : BasePanel
{
    #region Properties

    [SerializeField]
    private CanvasGroup canvasGroup;
    [SerializeField]
    private Image fillImage;
    [SerializeField]
    private Text progressText;
    [SerializeField]
    private LanguageText textTips;
    [SerializeField]
    private int tipsCount = 10;

    private Action fadeoutCallback;

    #endregion

    #region Methods

    #region Mono

    private void OnEnable()
    {
        canvasGroup.alpha = 1;
        GameSceneManager.OnProgressUpdate += OnProgressUpdate;
        fillImage.fillAmount = 0;
        progressText.text = "0 %";

        // Random.Range with ints excludes the maximum, so with tipsCount 10 the key is one of
        // tips_0 to tips_9.
        string key = "tips_" + UnityEngine.Random.Range(0, tipsCount);
        textTips.SetTextKey(key);
    }
    private void OnDisable()
    {
        GameSceneManager.OnProgressUpdate -= OnProgressUpdate;
    }

    #endregion

    /// <summary>
    /// Clamped so the bar never overfills; for example 0.456 fills 45.6% and reads "45.6 %".
    /// </summary>
    private void OnProgressUpdate(float progress)
    {
        progress = Mathf.Clamp01(progress);
        float percent = progress * 100f;

        fillImage.fillAmount = progress;
        progressText.text = percent.ToString("f1") + " %";
    }

    public void Fadeout(Action callback = null)
    {
        fadeoutCallback = callback;
        StartCoroutine(Fadeout());
    }
    /// <summary>
    /// Alpha falls by the frame time, so a fade from 1 takes about one second. The callback runs
    /// and is cleared before Close, so it fires once.
    /// </summary>
    private IEnumerator Fadeout()
    {
        while (canvasGroup.alpha > 0)
        {
            canvasGroup.alpha -= Time.deltaTime;
            yield return null;
        }

        fadeoutCallback?.Invoke();
        fadeoutCallback = null;

        Close();
    }

    #endregion
}
