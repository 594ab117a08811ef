/*
 * Highlights a UI element on pointer hover by swapping image and text colors. It reports focus
 * changes through callbacks that pass itself, and on click it plays a sound and invokes onSubmit.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIFocus : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    public CanvasGroup canvasGroup;
    [SerializeField] Image background;
    [SerializeField] Text text;
    [SerializeField] Color imageBaseColor, imageFocusColor, textBaseColor, textFocusColor;

    [Header("* 设置此项可以完全替代[Button]，不设置则可完全替代[Hover]")]
    public UnityEvent onSubmit;

    public Action<UIFocus> onEnterFocus;
    public Action<UIFocus> onExitFocus;


    /// <summary>
    /// Clears any leftover highlight, so a reopened element starts unfocused.
    /// </summary>
    void OnEnable()
    {
        SetFocus(false);
    }

    public void SetFocus(bool isFocus)
    {
        if (background != null)
        {
            background.color = isFocus ? imageFocusColor : imageBaseColor;
        }
        if (text != null)
        {
            text.color = isFocus ? textFocusColor : textBaseColor;
        }
    }

    /// <summary>
    /// Hover is ignored while the canvas group is below full alpha, so buttons do not react during
    /// a fade-in.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (canvasGroup != null)
            if (canvasGroup.alpha < 1)
                return;
        SoundManager.Instance.PlayOnHover();
        SetFocus(true);
        onEnterFocus?.Invoke(this);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (canvasGroup != null)
            if (canvasGroup.alpha < 1)
                return;
        SetFocus(false);
        onExitFocus?.Invoke(this);
    }

    /// <summary>
    /// Runs whenever onSubmit is non-null, even with no listeners, and is not gated by alpha.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (onSubmit != null)
        {
            SoundManager.Instance.PlayOnClick();
            onSubmit?.Invoke();
        }
    }
}
