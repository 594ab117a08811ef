/*
 * Shows one celestial in the HUD: its icon, name, whether it belongs to a system, and a mass bar
 * with text that reacts to the celestial's mass-change event. When mass nears the level minimum, a
 * coroutine pulses the bar colour until mass recovers or the slot is disabled, when the
 * subscription, the warning and the bar colour are all reset.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Panel_Play_Celestial : MonoBehaviour
{
    #region Properties

    [SerializeField]
    private CanvasGroup canvasGroup;
    [SerializeField]
    private Image iconImage;
    [SerializeField]
    private LanguageText nameText;
    [SerializeField]
    private Text binaryText;
    [SerializeField]
    private Image massMinImage;
    [SerializeField]
    private Image massFillImage;
    [SerializeField]
    private Text massText;

    private CelestialController currentCelestial;
    private float maxMass = 1f;
    /// <summary>
    /// Guards against starting a second warning coroutine and acts as the stop signal for the
    /// running one.
    /// </summary>
    private bool showWarning;

    #endregion

    #region Methods

    #region Mono

    /// <summary>
    /// Clearing showWarning lets the coroutine loop end, and the bar colour goes back to cyan for
    /// the next celestial.
    /// </summary>
    private void OnDisable()
    {
        if (currentCelestial != null)
        {
            currentCelestial.onMassChange -= OnMassChange;
            currentCelestial = null;
        }
        showWarning = false;
        massFillImage.color = new Color(0, 1, 1, 1);
    }

    #endregion

    private void OnMassChange(GameValue change)
    {
        if (currentCelestial == null)
        {
            return;
        }

        LevelData levelData = currentCelestial.celestialLevel.levelData;
        float value = change.newValue;
        float fillAmount = value / levelData.maxMass;
        // Warns when mass is within a tenth of maxMass above the minimum: with min 100 and max
        // 1000, 190 gives 0.09 and warns, 250 gives 0.15 and does not.
        if ((value - levelData.minMass) / levelData.maxMass < 0.1f)
        {
            if (!showWarning)
            {
                showWarning = true;
                StartCoroutine(ShowWarning());
            }
        }
        else
        {
            showWarning = false;
        }
        massFillImage.fillAmount = fillAmount;

        // Large masses are shortened: 999 shows "999", 12345 shows "12.35 K", 2500000 shows "2.50
        // M", and a billion or more shows "∞".
        if (value < 1000)
        {
            massText.text = value.ToString();
        }
        else if (value < 1000000)
        {
            value /= 1000;
            massText.text = string.Format("{0} K", value.ToString("F2"));
        }
        else if (value < 1000000000)
        {
            value /= 1000000;
            massText.text = string.Format("{0} M", value.ToString("F2"));
        }
        else
        {
            massText.text = "∞";
        }
    }

    /// <summary>
    /// Green pings between 0 and 1 while red stays full, so the bar pulses between red and yellow
    /// until the flag is cleared.
    /// </summary>
    private IEnumerator ShowWarning()
    {
        while (showWarning)
        {
            float lerp = Mathf.PingPong(Time.time, 1);
            massFillImage.color = new Color(1, lerp, 0, 1);

            yield return null;
        }

        massFillImage.color = new Color(0, 1, 1, 1);
    }

    public void SetCelestial(CelestialController celestial)
    {
        currentCelestial = celestial;
        // Removing before adding keeps a single subscription when the same celestial is set again,
        // as RefreshPlayer does after every level-up.
        currentCelestial.onMassChange -= OnMassChange;
        currentCelestial.onMassChange += OnMassChange;
        int mass = currentCelestial.mass;
        // Old and new values are both the current mass, so the bar and text show the present value
        // at once.
        OnMassChange(new GameValue(mass, mass));

        LevelData levelData = celestial.celestialLevel.levelData;

        gameObject.SetActive(true);
        canvasGroup.alpha = 1;
        iconImage.sprite = levelData.icon;
        nameText.SetTextKey(levelData.nameKey);
        binaryText.gameObject.SetActive(celestial.celestialSystem != null);

        // Places the minimum marker at the min/max fraction of 200 units; min 100 and max 1000 put
        // it at x = 20.
        float warningAmount = 200 * levelData.minMass / levelData.maxMass;
        massMinImage.rectTransform.anchoredPosition = new Vector2(warningAmount, 0);
    }
    public void RemoveCelestial()
    {
        gameObject.SetActive(false);
    }

    #endregion
}
