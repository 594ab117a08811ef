/*
 * Plays a random clip from the SoundMaterial of whatever object this one touches, with the volume
 * scaled by how hard the contact was.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;

public class ImpactSoundManager : MonoBehaviour
{
    [SerializeField] private float maxVolumeImpulse = 100f;

    private void OnTriggerEnter(Collider other)
    {
        TryPlayImpactSound(other.gameObject, 0.5f);
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Volume grows linearly with impulse: an impulse of 50 with maxVolumeImpulse 100 gives
        // 0.5. Triggers have no impulse, so they use a fixed 0.5.
        TryPlayImpactSound(collision.gameObject, collision.impulse.magnitude / maxVolumeImpulse);
    }

    private void TryPlayImpactSound(GameObject go, float volume)
    {
        SoundMaterialHolder holder = go.GetComponent<SoundMaterialHolder>();
        // An object with no holder, or a holder with no material, makes no sound.
        if (holder == null || holder.soundMaterial == null)
        {
            return;
        }

        AudioSource audioSource = SoundManager.PlayRamdomSound(holder.soundMaterial.audioClips);
        audioSource.volume = holder.soundMaterial.volume * volume;
        // A random pitch within ±10% makes repeated impacts sound slightly different.
        audioSource.pitch = Random.Range(0.9f, 1.1f);
    }
}
