/*
 * A slow-motion targeting overlay for catching smaller celestial bodies near the player. When
 * enabled it slows time to 0.2, gathers bodies inside the player's gravity trigger, and keeps them
 * up to date through gravity-range events. It also drops any body that moves past 1.5 times that
 * radius. Each tracked body has a pooled slot with a marker and a line drawn to the player. Q
 * cycles the focused slot and E hands it to the casting widget. Disabling the panel unsubscribes
 * and restores normal time.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class Panel_Catch : BasePanel
{
    [SerializeField] CanvasGroup canvasGroup;
    [SerializeField] float fadeTime = 3;

    /// <summary>
    /// Bodies that currently have a slot; it is kept in step with the slots by TryAddCelestial and
    /// CheckCelestialExit.
    /// </summary>
    private List<CelestialEntity> celestials = new List<CelestialEntity>();
    private Camera mainCamera;
    private CelestialController player;

    [SerializeField] private Panel_Catch_Casting casting; //额外显示捕捉进度
    [SerializeField] private Panel_Catch_Focus focus; //显示聚焦

    [SerializeField] private List<Panel_Catch_Slot> slots; //slots 组
    /// <summary>
    /// The focused slot and the target for E; CreateSlot sets it to the newest slot and NextSlot
    /// moves it.
    /// </summary>
    private Panel_Catch_Slot currentSlot;
    [SerializeField] private UIButtonArrow buttonArrow; //按键提示箭头
    [SerializeField] private Transform buttonQ;  //按键q位置
    [SerializeField] private Transform buttonE;  //按键e位置

    private void OnEnable()
    {
        // The player has to be read before InitCelestials and TryAddCelestial, since both compare
        // against it.
        player = PlayerController.Instance.celestial;
        mainCamera = Camera.main;
        // The slots are deactivated before the nearby bodies are collected, so CreateSlot can
        // reuse them from the start of the list.
        InitPanel();
        InitCelestials();
        NextSlot();
        HideArrow();
        EventManager.Instance.Subscribe<EnterGravityRangeEvent>(OnCelestialEnter);
        EventManager.Instance.Subscribe<ExitGravityRangeEvent>(OnCelestialExit);
        // The fade uses unscaled time, so it still lasts fadeTime real seconds after the time
        // scale drops to 0.2.
        StartCoroutine(FadeinPanel());
        Time.timeScale = 0.2f;
        // While this panel is open, the cancel input closes it through OnCancel.
        InputManager.overrideCancel += OnCancel;
    }

    private void OnDisable()
    {
        EventManager.Instance.Unsubscribe<EnterGravityRangeEvent>(OnCelestialEnter);
        EventManager.Instance.Unsubscribe<ExitGravityRangeEvent>(OnCelestialExit);
        Time.timeScale = 1f;
        InputManager.overrideCancel -= OnCancel;
    }

    private void Update()
    {
        GetInput();
        ShowTargets();
        CheckCelestialExit();
    }

    private void InitPanel()
    {
        focus.gameObject.SetActive(false);
        casting.gameObject.SetActive(false);
        foreach (var slot in slots)
        {
            slot.gameObject.SetActive(false);
        }
    }
    private void InitCelestials()
    {
        var area = player.celestialEntity.gravityBody.gravityTrigger;
        // The overlap sphere matches the gravity trigger's radius at its position, so it collects
        // whatever is already in range when the panel opens.
        var hits = Physics.OverlapSphere(area.transform.position, area.radius);
        celestials.Clear();
        // The list is cleared before this check, so a player at Star type or higher starts with no
        // targets.
        if (player.celestialType >= CelestialType.Star) return;
        foreach (var item in hits)
        {
            var celestial = item.GetComponent<CelestialEntity>();
            TryAddCelestial(celestial);
        }
    }

    //指向性下一个天体 -Q
    //读条，捕获天体 -E
    private void GetInput()
    {
        // Input is ignored while a catch is in progress.
        if (casting.gameObject.activeSelf && casting.isBusy) return;
        if (Input.GetKeyDown(KeyCode.Q))
        {
            SoundManager.Instance.PlayOnClick();
            NextSlot();
        }
        if (Input.GetKeyDown(KeyCode.E) && currentSlot != null)
        {
            SoundManager.Instance.PlayOnClick();
            casting.StartCasting(currentSlot);
            focus.gameObject.SetActive(false);
        }
    }

    private void ShowTargets()
    {
        var playerEntity = player.celestialEntity;
        // The line's player end sits at the rigidbody's centre of mass, converted from local to
        // world space and then to screen space.
        var playerOnScreen = mainCamera.WorldToScreenPoint(playerEntity.transform.TransformPoint(playerEntity.thisRigidbody.centerOfMass));
        foreach (var slot in slots)
        {
            if (!slot.gameObject.activeSelf) continue;
            // A slot is hidden once its target is gone, disabled, has no controller, or has joined
            // a celestial system; this also hides slots that RemoveSlot cleared.
            if (slot.target == null || !slot.target.isActiveAndEnabled || slot.target.controller == null || slot.target.controller.celestialSystem != null)
            {
                slot.gameObject.SetActive(false);
                continue;
            }
            var targetOnScreen = mainCamera.WorldToScreenPoint(slot.target.transform.position);
            slot.transform.position = targetOnScreen;
            var dir = playerOnScreen - targetOnScreen;
            dir.z = 0;
            var lineCenter = targetOnScreen + dir * 0.5f;
            // The line is 2 pixels wide and as long as the screen distance between the two ends,
            // and it is placed at their midpoint.
            slot.lineImage.rectTransform.sizeDelta = new Vector2(2, dir.magnitude);
            slot.lineImage.transform.position = lineCenter;
            // Looking toward +z with dir as up turns the rect so its height axis lies along the
            // player-target direction.
            slot.lineImage.transform.LookAt(lineCenter + Vector3.forward, dir);
        }
    }

    private void CheckCelestialExit()
    {
        // Example: a trigger radius of 10 gives an exit range of 15, so bodies leave the panel a
        // little past the range that added them.
        var exitRange = player.celestialEntity.gravityBody.gravityTrigger.radius * 1.5f;
        var selfPosition = player.celestialEntity.transform.position;
        // Going backward means RemoveAt cannot shift entries that have not been checked yet.
        for (int i = celestials.Count - 1; i >= 0; i--)
        {
            var celestial = celestials[i];
            if (Vector3.Distance(celestial.transform.position, selfPosition) > exitRange)
            {
                RemoveSlot(celestial);
                celestials.RemoveAt(i);
            }
        }
    }

    private void OnCancel()
    {
        SoundManager.Instance.PlayOnClick();
        PanelManager.Instance.GetPanel<Panel_Play>().ShowButtons();
        Close();
    }

    private void TryAddCelestial(CelestialEntity celestial)
    {
        if(player.celestialType >= CelestialType.Star) return;
        if (celestial == null || celestials.Contains(celestial) || celestial == player.celestialEntity) return;
        if (celestial.controller == null || celestial.controller.celestialSystem != null) return; //寄存中
        // Only bodies whose type is lower than the player's in the enum order can be caught.
        if (celestial.celestialType >= player.celestialType) return;
        celestials.Add(celestial);
        CreateSlot(celestial);
    }


    private void OnCelestialEnter(EnterGravityRangeEvent e)
    {
        if (e.center != player.celestialEntity) return;
        TryAddCelestial(e.visitor);
    }

    private void OnCelestialExit(ExitGravityRangeEvent e)
    {
    }

    private void CreateSlot(CelestialEntity celestial)
    {
        // Active slots are skipped, so if there are more targets than slots, slots[0] is cloned;
        // the list must never be empty.
        var slot = slots.Where(s => !s.gameObject.activeSelf).FirstOrDefault();
        if (slot == null)
        {
            slot = Instantiate(slots[0], slots[0].transform.parent);
            slots.Add(slot);
        }
        slot.target = celestial;
        slot.gameObject.SetActive(true);
        // Any fade still running on a reused slot is stopped so that it cannot fight the new
        // fade-in.
        slot.StopAllCoroutines();
        slot.StartCoroutine(FadeinTarget(slot.canvasGroup));
        currentSlot = slot;
    }

    private void RemoveSlot(CelestialEntity celestial)
    {
        foreach (var slot in slots)
        {
            if (slot.target == celestial)
            {
                // Clearing the target makes the next ShowTargets hide this slot.
                slot.target = null;
                if (slot.gameObject.activeSelf) slot.StartCoroutine(FadeoutTarget(slot.canvasGroup));
            }
        }
    }

    /// <summary>
    /// Steps backward through the list with wrap-around and stops at the first active slot.
    /// Example: with 4 slots and the current one at 1, it checks 0, 3, 2 and then 1. If none is
    /// active it ends on the starting slot, and the focus coroutine then hides itself.
    /// </summary>
    private void NextSlot()
    {
        int index = 0;
        // With no current slot the walk begins at index 0, so the first slot checked is the last
        // one.
        if (currentSlot != null)
        {
            index = slots.IndexOf(currentSlot);
        }
        int temp = slots.Count;
        while (temp > 0)
        {
            temp--;
            index--;
            if (index < 0)
            {
                index += slots.Count;
            }
            currentSlot = slots[index];
            if (currentSlot.isActiveAndEnabled)
            {
                break;
            }
        }
        if (currentSlot != null)
        {
            focus.SetFocus(currentSlot);
        }
    }

    IEnumerator FadeinPanel()
    {
        // This is the fraction of the fade done per real second; with fadeTime 3 it is 1/3, so the
        // fade takes 3 seconds.
        float temp = 1 / fadeTime;
        float lerp = 0;
        while (lerp < 1)
        {
            lerp += Time.unscaledDeltaTime * temp;
            canvasGroup.alpha = Mathf.Lerp(0, 1, lerp);
            yield return null;
        }
        canvasGroup.alpha = 1;
    }
    IEnumerator FadeoutPanel()
    {
        float temp = 1 / fadeTime;
        float lerp = 0;
        while (lerp < 1)
        {
            lerp += Time.deltaTime * temp;
            canvasGroup.alpha = Mathf.Lerp(1, 0, lerp);
            yield return null;
        }
        canvasGroup.alpha = 0;
    }
    IEnumerator FadeinTarget(CanvasGroup canvasGroup)
    {
        float lerp = 0;
        while (lerp < 1)
        {
            // Target markers fade in over one real second, even in slow motion.
            lerp += Time.unscaledDeltaTime;
            canvasGroup.alpha = lerp;
            yield return null;
        }
    }
    IEnumerator FadeoutTarget(CanvasGroup canvasGroup)
    {
        float lerp = 1;
        while (lerp > 0)
        {
            lerp -= Time.unscaledDeltaTime;
            canvasGroup.alpha = lerp;
            yield return null;
        }
        // This coroutine runs on the slot, so the slot is hidden once its fade reaches zero.
        canvasGroup.gameObject.SetActive(false);
    }


    // Button animation
    public void ShowArrowQ()
    {
        // The arrow is turned on and then pointed at the on-screen position of the Q or E key
        // hint.
        buttonArrow.gameObject.SetActive(true);
        buttonArrow.ShowArrow(buttonQ);
    }
    public void ShowArrowE()
    {
        buttonArrow.gameObject.SetActive(true);
        buttonArrow.ShowArrow(buttonE);
    }
    public void HideArrow()
    {
        buttonArrow.gameObject.SetActive(false);
    }
}
