/*
 * Colors a background image and text on pointer hover and restores them on exit. Entering is
 * ignored while the canvas group's alpha is below 1.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIHover : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] CanvasGroup canvasGroup;
    [SerializeField] Image backgroundImage;
    [SerializeField] Text uiText;

    public Color backgroudEnter;
    public Color backgroudExit;
    public Color textEnter;
    public Color textExit;

    void OnEnable()
    {
        SetHover(false);
    }

    /// <summary>
    /// A null image or text is skipped, so either can be left unassigned.
    /// </summary>
    public void SetHover(bool isHover)
    {
        if (backgroundImage != null)
        {
            backgroundImage.color = isHover ? backgroudEnter : backgroudExit;
        }
        if (uiText != null)
        {
            uiText.color = isHover ? textEnter : textExit;
        }
    }

    /// <summary>
    /// Editor defaults need a child named "Text"; the background is black at alpha 200/255 on enter
    /// and 100/255 on exit.
    /// </summary>
    void Reset()
    {
        canvasGroup = GetComponent<CanvasGroup>();
        backgroundImage = GetComponent<Image>();
        uiText = transform.Find("Text").GetComponent<Text>();
        backgroudEnter = new Color(0, 0, 0, 200f / 255);
        backgroudExit = new Color(0, 0, 0, 100f / 255);
        textEnter = new Color(1, 222f / 255, 0, 1);
        textExit = new Color(222f / 255, 222f / 255, 222f / 255, 222f / 255);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (canvasGroup != null)
            if (canvasGroup.alpha < 1)
                return;
        SoundManager.Instance.PlayOnHover();
        SetHover(true);
    }

    /// <summary>
    /// Exit is not gated by alpha, so leaving always clears the highlight, even mid-fade.
    /// </summary>
    public void OnPointerExit(PointerEventData eventData)
    {
        SetHover(false);
    }
}
