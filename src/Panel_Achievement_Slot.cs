/*
 * A hoverable achievement slot: it plays the hover sound, then runs the callback the achievement
 * panel assigned to it.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Panel_Achievement_Slot : MonoBehaviour, IPointerEnterHandler
{
    public AchievementID achievementID { get; set; }

    public Image achievementImage;
    public LanguageText nameText;

    public Action onPointerEnter;

    public void OnPointerEnter(PointerEventData eventData)
    {
        SoundManager.Instance.PlayOnHover();
        // The callback may be unset, in which case only the sound plays.
        onPointerEnter?.Invoke();
    }
}
