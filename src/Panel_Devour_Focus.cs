/*
 * A devour focus marker that exposes its image.
 */
using UnityEngine;
using UnityEngine.UI;

public class Panel_Devour_Focus : MonoBehaviour
{
    public Image focusImage;
}
