/*
 * Shows one achievement entry on the result screen from the AchievementManager config, with
 * distinct sprites and name opacity for achieved and locked entries, and on hover shows a shared
 * tips box at its position, with the unlock date when achieved.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Panel_Result_Achievement : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    #region Properties

    public Image achievementImage;
    public LanguageText nameText;
    public AchievementID achievementID;
    public Panel_Result_AchievementTips achievementTips;

    #endregion

    #region Methods

    #region Mono

    /// <summary>
    /// Read on every enable, so an achievement unlocked during the run shows as achieved the next
    /// time the entry appears.
    /// </summary>
    private void OnEnable()
    {
        AchievementConfig config = AchievementManager.Instance.GetAchievement(achievementID);
        achievementImage.sprite = config.saveData.isAchieved ? config.spriteAchieved : config.sprite;
        nameText.SetTextKey(config.nameKey);
        // Locked names use 20% alpha so they look dimmed next to achieved white ones.
        nameText.SetColor(config.saveData.isAchieved ? Color.white : new Color(1, 1, 1, 0.2f));
    }

    #endregion

    public void OnPointerEnter(PointerEventData eventData)
    {
        SoundManager.Instance.PlayOnHover();

        AchievementConfig config = AchievementManager.Instance.GetAchievement(achievementID);
        if (config.saveData.isAchieved)
        {
            achievementTips.ShowTips(transform.position, config.saveData.unlockDate);
        }
        else
        {
            achievementTips.ShowTips(transform.position);
        }
    }
    /// <summary>
    /// The tips box is shared, so leaving any entry hides it.
    /// </summary>
    public void OnPointerExit(PointerEventData eventData)
    {
        achievementTips.HideTips();
    }

    #endregion
}
