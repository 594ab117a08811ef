/*
 * Runs the title-screen menu: it fades in the visible menu buttons, lets the player move a
 * keyboard selection among them with vertical input and confirm it with submit, and routes each
 * button to its scene, panel or quit action. Pointer focus and keyboard selection share the same
 * buttons, so entering a button with the pointer clears the keyboard index. Input handlers are
 * attached in OnEnable and detached in OnDisable, so only an open hall panel reacts to the shared
 * InputManager events.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Panel_Hall : BasePanel
{
    #region Properties

    [SerializeField]
    private LanguageText versionText;
    [SerializeField]
    private UIFocus[] buttons;
    [SerializeField]
    private UIFocus continueButton;

    /// <summary>
    /// Only buttons active when the panel opened, in inspector order; the keyboard index refers to
    /// positions in this list, not in buttons.
    /// </summary>
    private List<UIFocus> activeButtons;
    /// <summary>
    /// -1 means nothing is selected from the keyboard; ButtonSubmit refuses to act while it is
    /// negative.
    /// </summary>
    private int buttonIndex;
    private UIFocus currentFocus;

    #endregion

    #region Methods

    #region Mono

    private void OnEnable()
    {
        versionText.SetTextKey(versionText.textKey, Application.version);

        bool isNewGame = true;
        continueButton.gameObject.SetActive(!isNewGame);

        // Each opening starts with no keyboard selection, so the first vertical press picks a
        // button from scratch.
        buttonIndex = -1;
        currentFocus = null;
        // Taken after the continue button is shown or hidden, so its state decides whether it
        // counts in keyboard navigation.
        activeButtons = buttons.Where(bt => bt.gameObject.activeSelf).ToList();
        CanvasGroup[] canvasGroups = activeButtons.Select(bt => bt.canvasGroup).ToArray();
        StartCoroutine(FadeinButtons(canvasGroups,
            () =>
            {
                Cursor.visible = true;
            }));

        // Assigned with = rather than +=, so reopening the panel replaces the handler instead of
        // stacking it.
        foreach (UIFocus focus in activeButtons)
        {
            focus.onEnterFocus = OnEnterFocus;
        }

        InputManager.onVertical += ButtonVertical;
        InputManager.onSubmit += ButtonSubmit;
    }
    private void OnDisable()
    {
        InputManager.onVertical -= ButtonVertical;
        InputManager.onSubmit -= ButtonSubmit;
    }

    #endregion
    /// <summary>
    /// Pointer focus takes over from the keyboard: the index is dropped so submit stays inert until
    /// the next vertical press, and every other button loses its focus look.
    /// </summary>
    private void OnEnterFocus(UIFocus focus)
    {
        buttonIndex = -1;
        currentFocus = null;
        foreach (UIFocus bt in activeButtons)
        {
            if (bt != focus)
            {
                bt.SetFocus(false);
            }
        }
    }

    public void ButtonVertical(int change)
    {
        SoundManager.Instance.PlayOnClick(false);
        int activeCount = activeButtons.Count;
        // With no selection, a positive change first lands on 0, and the formula then wraps it to
        // the last button. With n = 4, +1 gives (0 + 4 - 1) % 4 = 3, while -1 from -1 gives (-1 +
        // 4 + 1) % 4 = 0.
        if (buttonIndex < 0 && change > 0) buttonIndex = 0;
        // The change is subtracted, so a positive value moves toward the start of the list. Adding
        // the count keeps the left side non-negative for steps of one, and at least one active
        // button is needed as the divisor.
        buttonIndex = (buttonIndex + activeCount - change) % activeCount;

        currentFocus = activeButtons[buttonIndex];
        for (int i = 0; i < activeCount; i++)
        {
            activeButtons[i].SetFocus(i == buttonIndex);
        }
    }
    public void ButtonSubmit()
    {
        // Besides a selection, the focused button must still be active and enabled, or the
        // invalid-click sound plays instead.
        if (buttonIndex < 0 || currentFocus == null || !currentFocus.isActiveAndEnabled)
        {
            SoundManager.Instance.PlayOnClickInvalid();
            return;
        }

        if (currentFocus.onSubmit != null)
        {
            SoundManager.Instance.PlayOnClick(false);
            currentFocus.onSubmit?.Invoke();
        }
    }

    public void ButtonContinue()
    {
        SoundManager.Instance.PlayOnClick(false);
        Close();
    }

    public void ButtonNewGame()
    {
        SoundManager.Instance.PlayOnClick(false);
        SceneController.Instance.LoadGame();
        Close();
    }

    public void ButtonAchievement()
    {
        SoundManager.Instance.PlayOnClick(false);
        PanelManager.Instance.OpenPanel<Panel_Achievement>();
        Close();
    }

    public void ButtonSetting()
    {
        SoundManager.Instance.PlayOnClick(false);
        PanelManager.Instance.OpenPanel<Panel_Setting>();
        Close();
    }

    public void ButtonDeveloper()
    {
        SoundManager.Instance.PlayOnClick(false);
        Close();
    }

    public void ButtonQuit()
    {
        SoundManager.Instance.PlayOnClick(false);
        MainController.Instance.Quit();
    }

    #endregion
}
