/*
 * Drives the in-game HUD: it shows the player's celestial in the main slot, opens and closes the
 * HP panel alongside itself, turns cancel into a pause, and opens the catch panel when Q is
 * pressed and catching is allowed. It also pools floating HP-change texts that follow world points
 * while fading, and runs a single coroutine that points an arrow back toward the world origin
 * while the player is beyond the border warning distance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Panel_Play : BasePanel
{
    #region Properties

    [SerializeField]
    private Panel_Play_Celestial mainCelestial;
    [SerializeField]
    private Panel_Play_Celestial subCelestial;

    /// <summary>
    /// Not read or written in the code shown.
    /// </summary>
    private CelestialEntity lastVisitor;

    [SerializeField]
    private GameObject lockCatch;
    [SerializeField]
    private GameObject buttonBox;
    [SerializeField]
    private UIButtonArrow buttonArrow;
    [SerializeField]
    private Transform buttonQ;

    [SerializeField]
    private float hpFadeTime = 2;
    [SerializeField]
    private List<Text> hpTexts;

    [SerializeField]
    private RectTransform arrow;
    [SerializeField]
    private CanvasGroup arrowTips;
    [SerializeField]
    private float arrowRadius = 99;
    private Coroutine arrowCoroutine;

    #endregion

    #region Methods

    #region Mono

    /// <summary>
    /// Each subscription and the HP panel opened here have a matching removal or close in
    /// OnDisable.
    /// </summary>
    private void OnEnable()
    {
        RefreshPlayer();
        LevelManager.Instance.onPlayerLevelUpCompleted += OnPlayerLevelUp;
        InitHPText();
        InitArrow();

        ShowButtons();
        ShowCatchArrow(false);

        InputManager.onCancel += OnCancel;
        PanelManager.Instance.OpenPanel<Panel_HP>();
    }

    private void OnDisable()
    {
        LevelManager.Instance.onPlayerLevelUpCompleted -= OnPlayerLevelUp;

        InputManager.onCancel -= OnCancel;
        PanelManager.Instance.ClosePanel<Panel_HP>();
    }

    #endregion

    /// <summary>
    /// The main slot always gets the player; the sub slot is only hidden here when the player has
    /// no system or no sub celestial, never filled.
    /// </summary>
    public void RefreshPlayer()
    {
        CelestialController player = PlayerController.Instance.celestial;
        mainCelestial.SetCelestial(player);

        CelestialSystem system = player.celestialSystem;
        if (system == null || system.subCelestial == null)
        {
            subCelestial.RemoveCelestial();
        }
    }
    private void OnPlayerLevelUp(LevelData oldLevel, LevelData newLevel)
    {
        RefreshPlayer();
    }

    public void ShowButtons()
    {
        buttonBox.SetActive(true);
        lockCatch.SetActive(!CelestialSystemFactory.Instance.canPlayerCatch);
    }
    public void ShowCatchArrow(bool show)
    {
        buttonArrow.gameObject.SetActive(show);
        if (show)
        {
            buttonArrow.ShowArrow(buttonQ);
        }
    }

    private void Update()
    {
        GetInput();
    }
    /// <summary>
    /// The button box doubles as an input gate: hiding it when the catch panel opens stops further
    /// Q presses until ShowButtons runs again.
    /// </summary>
    private void GetInput()
    {
        if (!buttonBox.activeSelf)
        {
            return;
        }

        if (CelestialSystemFactory.Instance.canPlayerCatch && Input.GetKeyDown(KeyCode.Q))
        {
            buttonBox.SetActive(false);
            PanelManager.Instance.OpenPanel<Panel_Catch>();
        }
    }
    private void OnCancel()
    {
        GameController.Instance.PauseGame();
    }

    private void InitHPText()
    {
        foreach (var text in hpTexts)
        {
            text.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Positive values become green with a plus sign; zero and negatives are red, so 5 shows "+5",
    /// -3 shows "-3" and 0 shows "0".
    /// </summary>
    public void ShowHPText(Vector3 worldPoint, int hp)
    {
        Color color = hp > 0 ?
            new Color(0, 1, 0, 1) :
            new Color(1, 0, 0, 1);
        string hpChangeText = hp > 0 ? "+" + hp : "" + hp;
        ShowHPText(worldPoint, hpChangeText, color);
    }
    /// <summary>
    /// Reuses the first inactive text; if all are busy, the first entry is cloned as a template and
    /// added to the pool, so hpTexts needs at least one element.
    /// </summary>
    public void ShowHPText(Vector3 worldPoint, string hp, Color color)
    {
        Text text = hpTexts.Where(t => !t.gameObject.activeSelf).FirstOrDefault();
        if (text == null)
        {
            text = Instantiate(hpTexts[0], hpTexts[0].transform.parent);
            hpTexts.Add(text);
        }

        text.text = hp;
        text.color = color;

        StartCoroutine(FadeText(text, worldPoint));
    }
    private IEnumerator FadeText(Text text, Vector3 point)
    {
        // A random offset within a unit circle keeps several numbers at the same point from
        // overlapping.
        point += (Vector3)UnityEngine.Random.insideUnitCircle;
        text.gameObject.SetActive(true);
        Camera mainCamera = Camera.main;

        Color color = text.color;
        float lerp = 0;
        while (lerp < 1)
        {
            lerp += Time.deltaTime / hpFadeTime;
            // Scale reaches full size in the first tenth of the fade: with hpFadeTime 2, after 0.2
            // seconds.
            text.transform.localScale = Vector3.one * Mathf.Min(lerp * 10f, 1f);
            color.a = 1 - lerp;
            text.color = color;

            // Re-projected every frame so the text stays on its world point while the camera
            // moves.
            Vector3 screenPoint = mainCamera.WorldToScreenPoint(point);
            text.transform.position = screenPoint;

            yield return null;
        }
        text.gameObject.SetActive(false);
    }

    /// <summary>
    /// Compares the player's distance from the world origin with the warning distance using squares
    /// to skip a square root; with distance 50, a player at (40, 40, 0) gives 3200 &gt; 2500, so
    /// the arrow starts.
    /// </summary>
    private void InitArrow()
    {
        arrowCoroutine = null;
        arrow.gameObject.SetActive(false);
        arrowTips.gameObject.SetActive(false);

        float warningDistance = BorderBlackHole.Instance.warningDistance;
        float warningSqr = warningDistance * warningDistance;
        Vector3 dir = PlayerController.Instance.celestial.celestialEntity.transform.position;
        ShowArrow(dir.sqrMagnitude > warningSqr);
    }

    /// <summary>
    /// Keeps at most one arrow coroutine: repeated show requests are ignored while one runs, and
    /// hide only stops an existing one.
    /// </summary>
    public void ShowArrow(bool show)
    {
        if (show && arrowCoroutine == null)
        {
            arrowCoroutine = StartCoroutine(ShowArrow());
        }
        else if (!show && arrowCoroutine != null)
        {
            StopCoroutine(arrowCoroutine);
            arrowCoroutine = null;
        }
    }
    private IEnumerator ShowArrow()
    {
        arrow.gameObject.SetActive(true);
        arrowTips.gameObject.SetActive(true);

        float warningDistance = BorderBlackHole.Instance.warningDistance;
        float warningSqr = warningDistance * warningDistance;
        CelestialController player = PlayerController.Instance.celestial;

        Vector3 dir = player.celestialEntity.transform.position;
        while (dir.sqrMagnitude > warningSqr)
        {
            dir = player.celestialEntity.transform.position;

            // The negated direction places the arrow on a circle of arrowRadius toward the origin,
            // and LookAt turns its up axis the same way.
            arrow.anchoredPosition = -dir.normalized * arrowRadius;
            arrow.transform.LookAt(arrow.transform.position + Vector3.forward, -dir);

            // PingPong over 1 makes the tip fade in and out over a two-second cycle.
            arrowTips.alpha = Mathf.PingPong(Time.time, 1);

            yield return null;
        }

        // On return inside the warning distance the coroutine hides itself and clears its handle,
        // so a later ShowArrow(true) can start a new one.
        arrow.gameObject.SetActive(false);
        arrowTips.gameObject.SetActive(false);
        arrowCoroutine = null;
    }

    #endregion
}
