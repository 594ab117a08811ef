/*
 * Forwards pointer click, enter and exit events on one language button to plain callbacks that the
 * language panel assigns, and holds the references the panel recolours. Callbacks left unassigned
 * are skipped through null-conditional calls.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Panel_Language_Button : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    #region Properties

    public Language language;
    public CanvasGroup canvasGroup;
    public Image background;
    public Text text;
    public Action onPointerEnter;
    public Action onPointerExit;
    public Action onSubmit;

    #endregion

    #region Methods

    /// <summary>
    /// Unity calls Reset when the component is added or reset in the editor, filling the references
    /// from this object and its children.
    /// </summary>
    private void Reset()
    {
        canvasGroup = GetComponent<CanvasGroup>();
        background = GetComponent<Image>();
        text = GetComponentInChildren<Text>();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        onSubmit?.Invoke();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        onPointerEnter?.Invoke();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        onPointerExit?.Invoke();
    }

    #endregion
}
