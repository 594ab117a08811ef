/*
 * A devour slot that holds its target body, fade group and line.
 */
using UnityEngine;
using UnityEngine.UI;

public class Panel_Devour_Slot : MonoBehaviour
{
    [System.NonSerialized] public CelestialEntity target;
    public CanvasGroup canvasGroup;
    public Image lineImage;
}
