/*
 * A catch-progress widget that follows a slot while a timer fills over needTime real seconds. If
 * the slot keeps its target for the full time, the player catches that body. Otherwise the bar
 * turns red. Either way the widget fades out and then closes the catch panel and shows the play
 * buttons again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class Panel_Catch_Casting : MonoBehaviour
{
    public CanvasGroup canvasGroup;
    [SerializeField] private float needTime = 2.5f;
    public Image fillImage;
    public Text timeText;

    /// <summary>
    /// Panel_Catch reads this flag to block Q and E while the timer runs.
    /// </summary>
    public bool isBusy = false;

    public void StartCasting(Panel_Catch_Slot slot)
    {
        // Moving it to the last sibling draws the widget above the other slots.
        transform.SetAsLastSibling();
        gameObject.SetActive(true);
        // Starting a new cast cancels any previous one, fade-out included.
        StopAllCoroutines();
        StartCoroutine(Catching(slot));
    }

    IEnumerator Catching(Panel_Catch_Slot slot)
    {
        isBusy = true;
        canvasGroup.alpha = 1;
        var celestial = slot.target;
        timeText.color = new Color(1, 1, 1, 0.2f);
        fillImage.color = new Color(0, 1, 1, 1);
        float temp = 1 / needTime;
        float lerp = 0;
        while (lerp < needTime)
        {
            lerp += Time.unscaledDeltaTime;
            timeText.text = (needTime - lerp).ToString("F1") + "s";
            // Example: after 1 real second with needTime 2.5, the fill is 0.4 and the text shows
            // "1.5s".
            fillImage.fillAmount = lerp * temp;
            transform.position = slot.transform.position;
            // The cast stops early if the slot is hidden, the body is disabled, or the slot has
            // been given a different target.
            if (!slot.isActiveAndEnabled || !celestial.isActiveAndEnabled || slot.target != celestial) break;
            yield return null;
        }

        // This is true only if the loop ran past needTime without breaking.
        if (lerp > needTime)
        {
            CelestialSystemFactory.Instance.PlayerCatchCelestial(celestial);
        }
        else
        {
            fillImage.color = new Color(1, 0, 0, 1);
        }

        // The busy flag is cleared before the fade, so input works again while the widget fades.
        isBusy = false;
        //fadeout
        lerp = 1;
        while (lerp > 0)
        {
            // The widget fades out over about one third of a real second.
            lerp -= Time.unscaledDeltaTime * 3;
            canvasGroup.alpha = lerp;
            yield return null;
        }
        PanelManager.Instance.ClosePanel<Panel_Catch>();
        PanelManager.Instance.GetPanel<Panel_Play>().ShowButtons();
    }
}
