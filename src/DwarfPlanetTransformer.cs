/*
 * Dwarf planet transformer; starting it does nothing, and its Awake and Start are empty.
 */
using UnityEngine;

public class DwarfPlanetTransformer : BaseTransformer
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
