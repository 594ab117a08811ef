/*
 * Drives the settings screen: input moves focus among the option rows, changes the focused row's
 * value, saves, or backs out. OnEnable resets the row selection, fades in both button groups and
 * subscribes the input and setting-change handlers, and OnDisable removes them. Save and reset
 * buttons show only while SettingManager reports unsaved changes. Leaving with unsaved changes
 * goes through a confirm panel that either saves or restores before returning to the hall or pause
 * panel.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// 设置界面
/// </summary>
public class Panel_Setting : BasePanel
{
    [SerializeField] private GameObject resetButton;//重置设置按钮
    [SerializeField] private GameObject saveButton;//保存设置按钮
    [SerializeField] private UIFocus[] mainButtons;//主栏按钮(游戏设置，声音设置)
    [SerializeField] private UIFocus[] gameButtons;//游戏设置选项列
    [SerializeField] private List<Panel_Setting_UI> uiList;//游戏设置选项列
    private Panel_Setting_UI currentUI = null;//当前选项列
    /// <summary>
    /// -1 means no row is selected; the next vertical step picks one.
    /// </summary>
    private int uiIndex = -1;//选项列下标
    private void OnEnable()
    {
        //订阅按钮获取焦点事件
        foreach (UIFocus button in gameButtons)
        {
            // Assigned with = rather than +=, so re-enabling replaces the handler instead of
            // stacking it.
            button.onEnterFocus = OnEnterFocus;
        }
        uiIndex = -1;
        currentUI = null;
        StopAllCoroutines();
        StartCoroutine(FadeinButtons(mainButtons.Select(bt => bt.canvasGroup).ToArray(), null, 10f));
        StartCoroutine(FadeinButtons(gameButtons.Select(bt => bt.canvasGroup).ToArray(), null, 10f));
        //订阅系统输入事件
        InputManager.onVertical += ButtonVertical;
        InputManager.onHorizontal += ButtonHorizontal;
        InputManager.onSubmit += ButtonSave;
        InputManager.onCancel += ButtonBack;
        //订阅设置改变事件
        SettingManager.onSettingChange += OnSettingChange;
        saveButton.gameObject.SetActive(false);
        resetButton.gameObject.SetActive(false);
    }
    private void OnDisable()
    {
        //取消订阅系统输入事件
        InputManager.onVertical -= ButtonVertical;
        InputManager.onHorizontal -= ButtonHorizontal;
        InputManager.onSubmit -= ButtonSave;
        InputManager.onCancel -= ButtonBack;
        SettingManager.onSettingChange -= OnSettingChange;
    }
    private void OnSettingChange(SettingType type, int value)
    {
        saveButton.gameObject.SetActive(SettingManager.Instance.needSave);
        resetButton.gameObject.SetActive(SettingManager.Instance.needSave);
    }
    private void BackToLastPanel()
    {
        // Any scene whose name contains "Hall" returns to the hall panel; every other scene
        // returns to the pause panel.
        if (GameSceneManager.Instance.currentSceneName.IndexOf("Hall") >= 0)
        {
            PanelManager.Instance.OpenPanel<Panel_Hall>();
        }
        else
        {
            PanelManager.Instance.OpenPanel<Panel_Pause>();
        }
    }
    /// <summary>
    /// 当按钮获取焦点
    /// </summary>
    /// <param name="focus"></param>
    private void OnEnterFocus(UIFocus focus)
    {
        // Pointer focus clears the input-driven selection and unfocuses every option row except
        // the focused one, so only one row stays highlighted.
        uiIndex = -1;
        currentUI = null;
        //如果是当前游戏选项按钮，不处理
        //如果按钮属于设置面板选项组，禁用焦点
        foreach (Panel_Setting_UI ui in uiList)
        {
            if (ui.gameObject != focus.gameObject)
            {
                ui.focus.SetFocus(false);
            }
        }
    }
    //上下切换按钮
    public void ButtonVertical(int change)
    {
        if (change != 0)
        {
            SoundManager.Instance.PlayOnClick(false);
        }
        // Wraps in both directions, and change is subtracted. With 4 rows and uiIndex -1, change 1
        // gives (-2 + 4) % 4 = 2, and change -1 gives 0.
        uiIndex = ((uiIndex - change) + uiList.Count) % uiList.Count;
        if (currentUI != null)
        {
            currentUI.focus.SetFocus(false);
        }
        currentUI = uiList[uiIndex];
        currentUI.focus.SetFocus(true);
    }
    //当前选项切换选项
    public void ButtonHorizontal(int change)
    {
        if (currentUI != null)
        {
            currentUI.ChangeValue(change);
        }
    }
    //返回
    public void ButtonBack()
    {
        SoundManager.Instance.PlayOnClick(false);
        //没有设置改动
        if (SettingManager.Instance.needSave == false)
        {
            BackToLastPanel();
            Close(null);
            return;
        }
        //有未保存的设置
        var panel = PanelManager.Instance.OpenPanel<Panel_Confirm>();
        panel.confirmText.SetTextKey("panel_setting_tips_needsave");
        panel.buttonSubmitText.SetTextKey("panel_base_save");
        panel.buttonCancelText.SetTextKey("panel_base_reset");
        panel.onSubmit += () =>
        {
            SettingManager.Instance.SaveSettings();
            BackToLastPanel();
        };
        panel.onCancel += () =>
        {
            SettingManager.Instance.RestoreSettings();
            BackToLastPanel();
        };
        Close(null);
    }
    //保存
    public void ButtonSave()
    {
        SoundManager.Instance.PlayOnClick(false);
        SettingManager.Instance.SaveSettings();
        // Refreshes button visibility from needSave after saving, the same way OnSettingChange
        // does.
        saveButton.gameObject.SetActive(SettingManager.Instance.needSave);
        resetButton.gameObject.SetActive(SettingManager.Instance.needSave);
    }
    //重置
    public void ButtonReset()
    {
        SoundManager.Instance.PlayOnClick(false);
        SettingManager.Instance.RestoreSettings();
        saveButton.gameObject.SetActive(SettingManager.Instance.needSave);
        resetButton.gameObject.SetActive(SettingManager.Instance.needSave);
    }
}
