/*
 * One upgrade choice row: ShowOption fills its texts and icon from a talent, and pointer hover
 * toggles its highlight. Selecting it closes the upgrade panel, applies the talent to the player's
 * celestial, confirms the level-up with that talent and notifies the game controller, in that
 * order.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 升级选择界面的项目
/// </summary>
public class Panel_Upgrade_Option : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [Header("自有参数 -------------------------")]
    [SerializeField] private LanguageText titleText;//标题
    [SerializeField] private LanguageText contentText;//内容
    [SerializeField] private Image iconImage;//图标
    [SerializeField] private Image backgroundImage;//背景板
    [SerializeField] private Image buttonImage;//按钮
    private TalentData talentData;//选项数据
    private void OnEnable()
    {
        // Starts unhighlighted each time the row is enabled or reused.
        SetHover(false);
    }
    /// <summary>
    /// 显示是否高亮
    /// </summary>
    /// <param name="isHover"></param>
    private void SetHover(bool isHover)
    {
        // The idle background is 78% alpha white and the button grey; hover makes the background
        // opaque and the button blue.
        backgroundImage.color = isHover ? Color.white : new Color(1, 1, 1, 0.78f);
        buttonImage.color = isHover ?
            new Color(0, 0.5f, 0.7f, 1f) :
            new Color(0.39f, 0.39f, 0.39f, 1);
    }
    //显示选项
    public void ShowOption(TalentData data)
    {
        talentData = data;
        titleText.SetTextKey(data.nameKey);
        contentText.SetTextKey(data.contentKey);
        iconImage.sprite = data.icon;
    }
    //选择了该选项
    public void ButtonSelect()
    {
        SoundManager.Instance.PlayOnClick(false);
        //关闭界面
        PanelManager.Instance.ClosePanel<Panel_Upgrade>();
        //玩家应用选项效果
        PlayerController.Instance.talentManager.ApplyTalent(PlayerController.Instance.celestial, talentData);
        PlayerController.Instance.celestial.celestialLevel.ConfirmLevelUp(talentData);
        GameController.Instance.OnConfirmLevelUp();
    }
    //高亮
    public void OnPointerEnter(PointerEventData eventData)
    {
        SoundManager.Instance.PlayOnHover();
        SetHover(true);
    }
    //退出高亮
    public void OnPointerExit(PointerEventData eventData)
    {
        SetHover(false);
    }
}
