using UnityEngine;

/// <summary>
/// Star transformer stub: its entry point, Awake and Start are all empty.
/// </summary>
public class StarTransformer : BaseTransformer
{
    public override void StartTransformer(CelestialController celestial, CelestialEntity prefab = null)
    {
    }

    private void Awake()
    {
    }

    private void Start()
    {

    }
}
