/*
 * Gas giant transformer stub: StartTransformer, Awake and Start contain no code.
 */
using UnityEngine;

public class GasGiantTransformer : BaseTransformer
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
