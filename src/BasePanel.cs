/*
 * Base for UI panels that open and close by toggling their GameObject. Each change raises events
 * before and after it, and OnOpen and OnClose give subclasses a hook in between. Coroutines fade
 * button groups using unscaled time, so they still run while the game is paused.
 */
using System;
using System.Collections;
using UnityEngine;

public class BasePanel : MonoBehaviour
{
    public RectTransform contentBox;

    public bool isOpen => gameObject.activeInHierarchy;

    public bool IsPointOverPanel()
    {
        return contentBox != null && RectTransformUtility.RectangleContainsScreenPoint(contentBox, Input.mousePosition);
    }

    public event Action OnBeginOpen, OnBeginClose;
    public event Action OnOpened, OnClosed;

    /// <summary>
    /// The order matters: the panel moves to last among its siblings so it draws above them, and it
    /// is activated before OnOpen so subclass code runs on a live object.
    /// </summary>
    public void Open(object openParam = null)
    {
        OnBeginOpen?.Invoke();
        transform.SetAsLastSibling();
        gameObject.SetActive(true);
        OnOpen(openParam);
        OnOpened?.Invoke();
    }
    public void Close(object closeParam = null)
    {
        OnBeginClose?.Invoke();
        transform.SetAsFirstSibling();
        gameObject.SetActive(false);
        OnClose(closeParam);
        OnClosed?.Invoke();
    }

    protected virtual void OnOpen(object openParam = null)
    {
    }

    protected virtual void OnClose(object closeParam = null)
    {
    }

    /// <summary>
    /// Buttons appear one at a time. At speed 10 each takes about 0.1 s, progress past 1 is dropped
    /// rather than carried over, and an empty array invokes the callback at once.
    /// </summary>
    protected IEnumerator FadeinButtons(CanvasGroup[] buttons, Action callback = null, float speed = 10)
    {
        foreach (var button in buttons)
            button.alpha = 0;
        var index = 0;
        var lerp = 0f;
        while (index < buttons.Length)
        {
            lerp += Time.unscaledDeltaTime * speed;
            buttons[index].alpha = Mathf.Clamp01(lerp);
            if (lerp > 1)
            {
                lerp = 0;
                index++;
                SoundManager.Instance.PlayOnFadein();
            }
            yield return null;
        }
        callback?.Invoke();
    }

    protected IEnumerator FadeoutButtons(CanvasGroup[] buttons, Action callback = null)
    {
        var lerp = 1f;
        while (lerp > 0)
        {
            lerp -= Time.unscaledDeltaTime * 5f;
            foreach (var button in buttons)
                button.alpha = Mathf.Clamp01(lerp);
            yield return null;
        }
        callback?.Invoke();
    }
}
