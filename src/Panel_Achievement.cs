/*
 * Fills a list of pooled achievement slots from the achievement manager and shows the details of
 * whichever slot the pointer hovers. Each time the panel is enabled, all slots are hidden and then
 * one is activated per achievement, with extra slots cloned from the first one as needed. Each
 * slot gets a hover callback that shows that achievement's name, description and date and moves
 * the highlight onto it. The first slot's achievement is shown at the start, or "N/A" when there
 * are no achievements.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
public class Panel_Achievement : BasePanel
{
    #region 成就部分
    [Header("成就部分 -----"), SerializeField]
    private List<Panel_Achievement_Slot> slots;
    [SerializeField] private LanguageText nameText;
    [SerializeField] private LanguageText descriptionText;
    [SerializeField] private LanguageText dateText;
    [SerializeField] private RectTransform currentSlotColor;
    [SerializeField] private Sprite spriteLock;

    private void OnEnable()
    {
        RefreshAchievements();
    }
    /// <summary>
    /// The slot list must hold at least one slot, because slots[0] is the template for clones and
    /// is read after the loop.
    /// </summary>
    private void RefreshAchievements()
    {
        foreach (var slot in slots)
        {
            slot.gameObject.SetActive(false);
        }

        var achievements = AchievementManager.Instance.GetAchievements();

        for (int i = 0; i < achievements.Length; i++)
        {
            // Every slot was just deactivated, so this takes them in list order; a clone is made
            // only when there are more achievements than slots.
            var slot = slots.Where(s => !s.gameObject.activeSelf).FirstOrDefault();

            if (slot == null)
            {
                slot = Instantiate(slots[0], slots[0].transform.parent);

                slots.Add(slot);
            }

            var achievement = achievements[i];

            slot.gameObject.SetActive(true);
            slot.achievementID = achievement.achievementID;
            // A hidden achievement that is still locked shows "?" as its name and the lock sprite
            // below.
            if (achievement.ishidden && !achievement.saveData.isAchieved)
                slot.nameText.SetText("?");
            else
                slot.nameText.SetTextKey(achievement.nameKey);
            // A locked achievement's name is drawn at 10% alpha.
            slot.nameText.SetColor(achievement.saveData.isAchieved ? Color.white : new Color(1, 1, 1, 0.1f));
            slot.achievementImage.sprite = achievement.saveData.isAchieved ? achievement.spriteAchieved : ( achievement.ishidden ? spriteLock : achievement.sprite);
            // The slot variable is declared inside the loop, so each callback captures its own
            // slot and hovering shows that slot's achievement.
            slot.onPointerEnter = () => ShowAchievement(slot);
        }

        // With zero achievements slot 0 stays inactive, so null is passed and the detail texts
        // read "N/A".
        ShowAchievement(slots[0].isActiveAndEnabled ? slots[0] : null);
    }
    private void ShowAchievement(Panel_Achievement_Slot slot)
    {
        if (slot == null)
        {
            nameText.SetText("N/A");
            descriptionText.SetText("N/A");
            dateText.SetText("N/A");
            // Even with no achievement, the highlight is parked on the first slot.
            currentSlotColor.transform.parent = slots[0].transform;
            currentSlotColor.transform.localPosition = Vector3.zero;
            return;
        }

        var achievement = AchievementManager.Instance.GetAchievement(slot.achievementID);

        if (achievement.saveData.isAchieved)
        {
            nameText.SetTextKey(achievement.nameKey);
            descriptionText.SetTextKey(achievement.descriptionKey);
            // The date text is a localized format key filled with the unlock date.
            dateText.SetTextKey("panel_achievement_date", achievement.saveData.unlockDate);
        }
        else
        {
            if(achievement.ishidden){
                nameText.SetText("?");
                descriptionText.SetText("");
                dateText.SetTextKey("panel_achievement_lock");
            }
            else{
                nameText.SetTextKey(achievement.nameKey);
                descriptionText.SetTextKey(achievement.descriptionKey);
                dateText.SetTextKey("panel_achievement_lock");
            }
        }

        // Reparenting and then zeroing the local position places the highlight exactly over the
        // hovered slot.
        currentSlotColor.transform.parent = slot.transform;
        currentSlotColor.transform.localPosition = Vector3.zero;
    }

    // slots
    // each slot has achievement ID
    // show current achievement name, description
    #endregion 成就部分

    public void ButtonBack()
    {
        SoundManager.Instance.PlayOnClick();
        Close();
        PanelManager.Instance.OpenPanel<Panel_Hall>();
    }
}
