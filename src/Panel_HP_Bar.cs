/*
 * An HP bar that holds its target body, fade group and fill image.
 */
using UnityEngine;
using UnityEngine.UI;

public class Panel_HP_Bar : MonoBehaviour
{
    [System.NonSerialized] public CelestialEntity target;
    public CanvasGroup canvasGroup;
    public Image fillImage;
}
