/*
 * A component that holds only a private particle force field reference.
 */
using UnityEngine;

public class GiantKillerField : MonoBehaviour {
    private ParticleSystemForceField forceField;
}
