/*
 * Shows the language picker: each button is wired to click, hover and exit callbacks, hovering
 * highlights one button and shows the title prompt in that button's language, and clicking stores
 * the choice as the language setting and moves on to the hall panel. The buttons fade in each time
 * the panel is enabled.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Panel_Language : BasePanel
{
    #region Properties

    [SerializeField]
    private Text titleText;
    [SerializeField]
    private Panel_Language_Button[] buttons;
    public Color backgroudEnter;
    public Color backgroudExit;
    public Color textEnter;
    public Color textExit;

    #endregion

    #region Methods

    #region Mono

    /// <summary>
    /// Runs after the first OnEnable, so on the first opening this yellow replaces the textEnter
    /// colour that ButtonEnter(0) just gave the first button.
    /// </summary>
    private void Start()
    {
        buttons[0].text.color = Color.yellow;
        for (int i = 0; i < buttons.Length; i++)
        {
            // A for loop shares one variable across iterations, so each lambda captures this
            // per-iteration copy; capturing i would make every button report buttons.Length.
            int index = i;

            buttons[i].onSubmit =
                () =>
                {
                    ButtonClick(index);
                };

            buttons[i].onPointerEnter =
                () =>
                {
                    ButtonEnter(index);
                };

            buttons[i].onPointerExit =
                () =>
                {
                    ButtonExit(index);
                };
        }
    }

    private void OnEnable()
    {
        // Starts each opening with the first button highlighted and its title shown, as if
        // hovered.
        ButtonEnter(0);

        CanvasGroup[] canvasGroups = buttons.Select(ui => ui.canvasGroup).ToArray();
        StartCoroutine(FadeinButtons(canvasGroups));
    }

    #endregion

    /// <summary>
    /// Saves the button's position in the array, not its language field, so the array order must
    /// match what the language setting expects. The flag, the setting and the save all happen
    /// before the panel switch.
    /// </summary>
    private void ButtonClick(int index)
    {
        LanguageManager.Instance.isSetLanguage = true;
        SettingManager.Instance.SetValue(SettingType.语言, index);
        SettingManager.Instance.SaveSettings();

        // Closes every panel rather than just this one, leaving the hall as the only open panel.
        PanelManager.Instance.CloseAllPanels();
        PanelManager.Instance.OpenPanel<Panel_Hall>();
    }

    private void ButtonEnter(int index)
    {
        SoundManager.Instance.PlayOnHover();

        // Clear every highlight first so exactly one button, the hovered one, ends up highlighted.
        foreach (var button in buttons)
        {
            button.background.color = backgroudExit;
            button.text.color = textExit;
        }

        buttons[index].background.color = backgroudEnter;
        buttons[index].text.color = textEnter;

        // Fallback for any language the switch does not list.
        var title = "请选择您的语言";
        switch (buttons[index].language)
        {
            case Language.en:
                title = "Please select your language";
                break;
            case Language.zh_CN:
                title = "请选择您的语言";
                break;
            case Language.zh_TW:
                title = "請選擇您的語言";
                break;
            case Language.ro:
                title = "Пожалуйста, выберите язык";
                break;
            case Language.fr:
                title = "Veuillez sélectionner votre langue";
                break;
            case Language.jp:
                title = "言語を選択してください";
                break;
            case Language.kr:
                title = "언어를 선택해주세요";
                break;
            case Language.gm:
                title = "Bitte wählen Sie Ihre Sprache";
                break;
            case Language.it:
                title = "Seleziona la tua lingua";
                break;
            case Language.es:
                title = "Por favor seleccione su idioma";
                break;
        }
        titleText.text = title;
    }

    /// <summary>
    /// Ignores its index and clears all highlights; the title keeps the last hovered language.
    /// </summary>
    private void ButtonExit(int index)
    {
        foreach (var button in buttons)
        {
            button.background.color = backgroudExit;
            button.text.color = textExit;
        }
    }

    #endregion
}
