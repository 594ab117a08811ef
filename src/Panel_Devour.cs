/*
 * A devour targeting overlay with pooled slots. Each slot holds a target body and is drawn with a
 * line from the player to that body. NextSlot walks backward through the slots with wrap-around
 * and stops at the first active one. A focus marker spins over the current slot, or is parked far
 * off-screen when there is none.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Panel_Devour : BasePanel
{
    [SerializeField] private List<Panel_Devour_Slot> slots;
    private Panel_Devour_Slot currentSlot;
    private Camera mainCamera;
    private CelestialEntity player;
    [SerializeField] private Panel_Devour_Focus focus;
    [SerializeField] private float focusRotateSpeed = 360;

    private void OnEnable()
    {
    }
    private void Update()
    {
    }
    private void OnInputKey()
    {
    }
    /// <summary>
    /// Starting from index 0 when there is no current slot means the last slot is the first one
    /// checked; with no active slot the walk ends back on its starting slot.
    /// </summary>
    private void NextSlot()
    {
        int index = 0;
        if(currentSlot != null)
        {
            index = slots.IndexOf(currentSlot);
        }
        int temp = slots.Count;
        while(temp > 0)
        {
            temp--;
            index--;
            if(index < 0)
            {
                index += slots.Count;
            }
            currentSlot = slots[index];
            if (currentSlot.isActiveAndEnabled)
            {
                break;
            }
        }
    }

    private void RefreshSlots()
    {
    }

    private void ShowTargets()
    {
        var playerOnScreen = mainCamera.WorldToScreenPoint(player.transform.position);
        foreach (var slot in slots)
        {
            if (!slot.gameObject.activeSelf) continue;
            // A slot is hidden when its target is gone, disabled or has no controller.
            if(slot.target == null || !slot.target.isActiveAndEnabled || slot.target.controller == null)
            {
                slot.gameObject.SetActive(false);
                continue;
            }
            var targetOnScreen = mainCamera.WorldToScreenPoint(slot.target.transform.position);
            slot.transform.position = targetOnScreen;
            var dir = playerOnScreen - targetOnScreen;
            dir.z = 0;
            slot.lineImage.rectTransform.sizeDelta = new Vector2(2, dir.magnitude);
            slot.lineImage.transform.position = targetOnScreen + dir * 0.5f;
            // The line is turned toward the player's screen point, with dir as its up axis.
            slot.lineImage.transform.LookAt(playerOnScreen, dir);
        }
        if(currentSlot != null)
        {
            focus.transform.position = currentSlot.transform.position;
            focus.transform.Rotate(0, 0, focusRotateSpeed * Time.deltaTime);
        }
        else
        {
            // There is no current slot, so the marker is moved to a point far outside any screen.
            focus.transform.position = new Vector3(-99999, -99999, 0);
        }
    }
}
