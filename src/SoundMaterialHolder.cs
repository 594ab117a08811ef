/*
 * Attaches a SoundMaterial to a GameObject, so ImpactSoundManager can find the sounds to play when
 * the object is hit.
 */
using UnityEngine;

public class SoundMaterialHolder : MonoBehaviour
{
    public SoundMaterial soundMaterial;
}
