/*
 * An asset that groups impact clips with a 0–1 volume multiplier, which ImpactSoundManager
 * multiplies by the strength of the contact.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New SoundMaterial", menuName = "Config/SoundMaterial")]
public class SoundMaterial : ScriptableObject
{
    public AudioClip[] audioClips;
    [Range(0, 1)] public float volume = 1f; // 音频资源性质不同，音量不同
}
