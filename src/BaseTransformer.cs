/*
 * Base for transformer components: Finish runs the completion callback once, then clears it so
 * repeated calls do nothing.
 */
using UnityEngine;

public abstract class BaseTransformer : MonoBehaviour
{
    public System.Action onCompleteOnce;

    public abstract void StartTransformer(CelestialController celestial, CelestialEntity prefab = null);

    public void Finish()
    {
        onCompleteOnce?.Invoke();
        onCompleteOnce = null;
    }
}
