/*
 * A spinning focus ring that follows a slot for as long as the slot stays active, then hides
 * itself. It spins at focusRotateSpeed degrees per second in scaled time.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
public class Panel_Catch_Focus : MonoBehaviour
{
    [SerializeField] CanvasGroup canvasGroup;
    [SerializeField] float focusRotateSpeed = 360;

    public void SetFocus(Panel_Catch_Slot slot)
    {
        transform.SetAsLastSibling();
        gameObject.SetActive(true);
        // Stopping earlier runs means the ring only ever follows the newest slot.
        StopAllCoroutines();
        StartCoroutine(Focus(slot));
    }
    IEnumerator Focus(Panel_Catch_Slot slot)
    {
        canvasGroup.alpha = 1;
        while (slot.isActiveAndEnabled)
        {
            transform.position = slot.transform.position;
            transform.Rotate(0, 0, focusRotateSpeed * Time.deltaTime);
            yield return null;
        }
        gameObject.SetActive(false);
    } 


}
