/*
 * Runs the pause menu: its buttons fade in, cancel input resumes the game, and the restart, hall
 * and quit buttons first swap the button box for a confirmation box whose text matches the chosen
 * action. Confirming runs the stored action through the game or main controller and closes the
 * panel; cancelling returns to the buttons.
 */
using System.Linq;
using UnityEngine;

public class Panel_Pause : BasePanel
{
    #region Properties

    [SerializeField]
    private UIFocus[] buttons;

    [SerializeField]
    private GameObject buttonBox;
    [SerializeField]
    private GameObject tipsBox;

    [SerializeField]
    private LanguageText tipsText;

    /// <summary>
    /// Pending action awaiting confirmation; OnEnable does not reset it, so it keeps the last
    /// choice between openings.
    /// </summary>
    private PauseTips pauseTips;

    #endregion

    #region Methods

    #region Mono

    private void OnEnable()
    {
        buttonBox.SetActive(true);
        tipsBox.SetActive(false);

        // Only buttons active and enabled at this moment are faded in.
        CanvasGroup[] canvasGroups = buttons.Where(bt => bt.isActiveAndEnabled).Select(bt => bt.canvasGroup).ToArray();
        StartCoroutine(FadeinButtons(canvasGroups,
            () =>
            {
                Cursor.visible = true;

                // Cancel is subscribed inside the fade callback rather than at once; OnDisable
                // removes it.
                InputManager.onCancel += OnCancel;
            }));
    }

    private void OnDisable()
    {
        InputManager.onCancel -= OnCancel;
    }

    #endregion

    private void ShowTips(PauseTips tips)
    {
        pauseTips = tips;
        buttonBox.SetActive(false);
        tipsBox.SetActive(true);

        switch (pauseTips)
        {
            case PauseTips.Restart:
                tipsText.SetTextKey("panel_pause_tips_restart");
                break;
            case PauseTips.Hall:
                tipsText.SetTextKey("panel_pause_tips_hall");
                break;
            case PauseTips.Quit:
                tipsText.SetTextKey("panel_pause_tips_quit");
                break;
        }
    }

    private void OnCancel()
    {
        ButtonContinue();
    }

    public void ButtonContinue()
    {
        SoundManager.Instance.PlayOnClick(false);
        GameController.Instance.CancelPause();
        Close();
    }

    public void ButtonRestart()
    {
        SoundManager.Instance.PlayOnClick(false);
        ShowTips(PauseTips.Restart);
    }

    public void ButtonHall()
    {
        SoundManager.Instance.PlayOnClick(false);
        ShowTips(PauseTips.Hall);
    }

    /// <summary>
    /// Closes the pause panel without calling CancelPause.
    /// </summary>
    public void ButtonSettings()
    {
        SoundManager.Instance.PlayOnClick(false);
        PanelManager.Instance.OpenPanel<Panel_Setting>();
        Close();
    }

    public void ButtonQuit()
    {
        SoundManager.Instance.PlayOnClick(false);
        ShowTips(PauseTips.Quit);
    }

    /// <summary>
    /// Runs whatever action ShowTips last stored, then closes the panel.
    /// </summary>
    public void ButtonSubmit()
    {
        SoundManager.Instance.PlayOnClick(false);

        switch (pauseTips)
        {
            case PauseTips.Restart:
                GameController.Instance.RestartGame();
                break;
            case PauseTips.Hall:
                GameController.Instance.QuitGame();
                break;
            case PauseTips.Quit:
                MainController.Instance.Quit();
                break;
        }

        Close();
    }
    /// <summary>
    /// Backs out of the confirmation only; the panel stays open and the pending value is left as it
    /// was.
    /// </summary>
    public void ButtonCancel()
    {
        SoundManager.Instance.PlayOnClick(false);
        buttonBox.SetActive(true);
        tipsBox.SetActive(false);
    }

    #endregion

    private enum PauseTips
    {
        Restart,
        Hall,
        Quit
    }
}
