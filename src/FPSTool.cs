/*
 * Sets the frame rate cap at startup and on every inspector edit, clamped to 30 through 300.
 */
using UnityEngine;

public class FPSTool : MonoBehaviour
{
    [Range(30, 300)]
    public int targetFPS = 60;

    void Awake()
    {
        Application.targetFrameRate = Mathf.Clamp(targetFPS, 30, 300);
    }

    void OnValidate()
    {
        Application.targetFrameRate = Mathf.Clamp(targetFPS, 30, 300);
    }
}
