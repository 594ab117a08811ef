/*
 * Positions and shows the achievement tips box, choosing between a locked message and an achieved
 * message that includes the unlock date.
 */
using UnityEngine;

public class Panel_Result_AchievementTips : MonoBehaviour
{
    #region Properties

    [SerializeField]
    private LanguageText lockText;
    [SerializeField]
    private LanguageText achievedText;

    #endregion

    #region Methods

    /// <summary>
    /// A null date selects the locked text; any other value is formatted into the achieved text's
    /// own key. The box is moved before it is shown.
    /// </summary>
    public void ShowTips(Vector3 point, string dateTime = null)
    {
        if (dateTime == null)
        {
            lockText.gameObject.SetActive(true);
            achievedText.gameObject.SetActive(false);
        }
        else
        {
            lockText.gameObject.SetActive(false);
            achievedText.gameObject.SetActive(true);
            achievedText.SetTextKey(achievedText.textKey, dateTime);
        }
        transform.position = point;

        gameObject.SetActive(true);
    }
    public void HideTips()
    {
        gameObject.SetActive(false);
    }

    #endregion
}
