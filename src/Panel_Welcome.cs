/*
 * Plays a logo splash on the panel's canvas group. After ShowLogo is called, it waits waitTime
 * seconds, fades alpha from 0 to 1 over fadeinTime, holds for showTime and fades back out over
 * fadeoutTime. It then runs the callback and destroys the panel object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Panel_Welcome : BasePanel
{
    public CanvasGroup canvasGroup;
    [SerializeField] private float waitTime = 1f;
    [SerializeField] private float fadeinTime = 1f;
    [SerializeField] private float showTime = 1f;
    [SerializeField] private float fadeoutTime = 1f;

    private Action onFinigh;
    private void OnEnable()
    {
        canvasGroup.alpha = 0;
    }

    public void ShowLogo(Action callback)
    {
        onFinigh = callback;
        // Stops a splash already running, so a second call restarts the sequence with the new
        // callback.
        StopAllCoroutines();
        StartCoroutine(ShowLogo());
    }

    private IEnumerator ShowLogo()
    {
        float lerp = waitTime;
        while (lerp > 0)
        {
            lerp -= Time.deltaTime;
            yield return null;
        }
        lerp = 0;
        while (lerp < 1)
        {
            lerp += Time.deltaTime / fadeinTime;
            canvasGroup.alpha = lerp;
            yield return null;
        }
        lerp = showTime;
        while (lerp > 0)
        {
            lerp -= Time.deltaTime;
            yield return null;
        }
        lerp = 1;
        while (lerp > 0)
        {
            lerp -= Time.deltaTime / fadeoutTime;
            canvasGroup.alpha = lerp;
            yield return null;
        }
        onFinigh?.Invoke();
        Destroy(gameObject);
    }
}
