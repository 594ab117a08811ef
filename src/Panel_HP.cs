/*
 * Floating health bars for every non-player celestial body that has a controller. On enable, the
 * pool is hidden and bars are made for the bodies already in the scene. Init and death events then
 * add or fade out bars as bodies come and go. Each LateUpdate places every active bar 50 pixels
 * above its body on screen and fills it by mass over max mass.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class Panel_HP : BasePanel
{
    [SerializeField] private List<Panel_HP_Bar> hpPool;
    private Camera mainCamera;
    /// <summary>
    /// These are the bars that ShowHP places; a bar that is fading out has already been taken out
    /// of this list but stays active until its fade ends.
    /// </summary>
    private List<Panel_HP_Bar> activeHP = new List<Panel_HP_Bar>();
    void OnEnable()
    {
        mainCamera = Camera.main;
        // This is cleared so that re-enabling the panel does not keep bars from an earlier
        // session.
        activeHP.Clear();
        foreach (var bar in hpPool)
        {
            bar.gameObject.SetActive(false);
        }
        EventManager.Instance.Subscribe<CelestialInitEvent>(OnCelestialInit);
        EventManager.Instance.Subscribe<CelestialDeadEvent>(OnCelestialDead);
        RefreshHP();
    }
    void OnDisable()
    {
        EventManager.Instance.Unsubscribe<CelestialInitEvent>(OnCelestialInit);
        EventManager.Instance.Unsubscribe<CelestialDeadEvent>(OnCelestialDead);
    }

    /// <summary>
    /// Running in LateUpdate puts the bars where the bodies are after this frame's movement.
    /// </summary>
    void LateUpdate()
    {
        ShowHP();
    }

    private void RefreshHP()
    {
        foreach (var celestial in FindObjectsOfType<CelestialEntity>().Where(c => c.controller != null && !c.controller.isPlayer))
        {
            CreateHPBar(celestial);
        }
    }

    private void CreateHPBar(CelestialEntity celestial)
    {
        // Bars that are still fading out remain active, so they are not reused until their fade
        // finishes.
        var bar = hpPool.Where(ui => !ui.gameObject.activeSelf).FirstOrDefault();
        if (bar == null)
        {
            // The pool must hold at least one bar, to serve as the template.
            bar = Instantiate(hpPool[0], hpPool[0].transform.parent);
            hpPool.Add(bar);
        }

        bar.target = celestial;
        bar.gameObject.SetActive(true);
        activeHP.Add(bar);
        StartCoroutine(FadeinHP(bar));
    }

    private void OnCelestialInit(CelestialInitEvent e)
    {
        foreach (var bar in activeHP)
        {
            // A body that already has a bar does not get a second one.
            if (bar.target == e.celestial) return;
        }

        CreateHPBar(e.celestial);
    }

    private void OnCelestialDead(CelestialDeadEvent e)
    {
        for (int i = activeHP.Count - 1; i >= 0; i--)
        {
            var bar = activeHP[i];
            if (bar.target == e.celestial)
            {
                activeHP.RemoveAt(i);
                StartCoroutine(FadeoutHP(bar));
                // Only the first bar found for the body is faded out.
                return;
            }
        }
    }

    private void ShowHP()
    {
        for (int i = activeHP.Count - 1; i >= 0; i--)
        {
            var bar = activeHP[i];
            // Bars whose body was destroyed or lost its controller are faded out here, even
            // without a death event.
            if (bar.target == null || bar.target.controller == null)
            {
                activeHP.RemoveAt(i);
                StartCoroutine(FadeoutHP(bar));
                continue;
            }
            var pos = mainCamera.WorldToScreenPoint(bar.target.transform.position);
            bar.transform.position = pos + new Vector3(0, 50, 0);
            // Example: mass 30 with maxMass 120 gives a fill of 0.25.
            bar.fillImage.fillAmount = (float)bar.target.mass / bar.target.controller.maxMass;

        }

    }

    IEnumerator FadeinHP(Panel_HP_Bar bar)
    {
        bar.gameObject.SetActive(true);
        float lerp = 0;
        while (lerp < 1)
        {
            // Multiplying by 2 gives a half-second fade in scaled time.
            lerp += Time.deltaTime * 2;
            bar.canvasGroup.alpha = lerp;
            yield return null;
        }
        bar.canvasGroup.alpha = 1;
    }
    IEnumerator FadeoutHP(Panel_HP_Bar bar)
    {
        float lerp = 1;
        while (lerp > 0)
        {
            lerp -= Time.deltaTime * 2;
            bar.canvasGroup.alpha = lerp;
            yield return null;
        }
        bar.canvasGroup.alpha = 0;
        bar.gameObject.SetActive(false);
    }


}
