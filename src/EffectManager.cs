/*
 * Plays pooled particle effects, with matching explosion sounds, at world points. OnCelestialDead
 * picks an explosion size by comparing the dead body's CelestialType with the player's, which
 * relies on the enum's ordering. Most Play methods take a ParticleSystem copy from GameObjectPool,
 * place and rotate it, play it, and hand it back to the pool after a fixed delay. Rock explosions
 * instead move and replay one serialized system.
 */
using UnityEngine;

public class EffectManager : SceneSingleton<EffectManager> {
    public enum EffectType {
        Explosion
    }
    [System.Serializable]
    public class EffectConfig {
        public string effectName;
        public GameObject effectPrefab;
        public int poolSize = 5;
        public float autoRecycleTime = 3f;
    }

    [SerializeField]
    private ParticleSystem bigExplosion;
    [SerializeField]
    private ParticleSystem explosion;
    [SerializeField]
    private ParticleSystem smallExplosion;
    [SerializeField]
    private ParticleSystem tinyExplosion;
    [SerializeField]
    private ParticleSystem hitExplosion;
    [SerializeField]
    private ParticleSystem rockExplosion;
    [SerializeField]
    private NebulaExplosion nebulaExplosion;
    [SerializeField]
    private ParticleSystem gravityWave;

    /// <summary>
    /// Tiers by enum distance from the player's type: if the player's type has value 3, a dead body
    /// of 2 gets a small explosion, 0 or 1 a tiny one, 3 a medium one, and 4 or more a big one.
    /// </summary>
    public void OnCelestialDead(CelestialEntity celestial) {
        CelestialType myType = PlayerController.Instance.celestial.celestialType;
        //比自己小一级：小爆炸，更小：微型爆炸
        if(celestial.celestialType == myType - 1) {
            PlaySmallExplosion(celestial.transform.position);
        }
        else if(celestial.celestialType < myType - 1) {
            PlayTinyExplosion(celestial.transform.position);
        }
        //同等级：中爆炸
        else if(celestial.celestialType == myType) {
            PlayExplosion(celestial.transform.position);
        }
        //比自己大：大爆炸
        else if(celestial.celestialType > myType) {
            PlayBigExplosion(celestial.transform.position);
            // Bodies strictly between Earth and Star in the enum order also spawn a nebula burst
            // on top of the big explosion.
            if(celestial.celestialType > CelestialType.Earth && celestial.celestialType < CelestialType.Star) {
                PlayNebulaExplosion(celestial.transform.position);
            }
        }
    }

    public void PlayBigExplosion(Vector3 point) {
        // The sound's volume is set per tier: 1 for big and medium, .75 for small, .5 for tiny,
        // hit and gravity-wave effects.
        SoundManager.PlaySoundAtPoint(SoundManager.Instance.database.GetRandomClip("Explosion"), point).volume = 1;
        Quaternion rot = Random.rotation;
        var effect = GameObjectPool.Instance.CreateObject(bigExplosion);
        effect.transform.SetPositionAndRotation(point, rot);
        // Activated before Play, because a particle system on an inactive GameObject does not
        // play.
        effect.gameObject.SetActive(true);
        effect.Play();
        float time = 6f;
        // Handed back to the pool after a fixed six seconds; the time is not read from the
        // particle system.
        GameObjectPool.Instance.RecycleObject(effect, time);
    }

    public void PlayExplosion(Vector3 point) {
        SoundManager.PlaySoundAtPoint(SoundManager.Instance.database.GetRandomClip("Explosion"), point).volume = 1f;
        Quaternion rot = Random.rotation;
        var effect = GameObjectPool.Instance.CreateObject(explosion);
        effect.transform.SetPositionAndRotation(point, rot);
        effect.gameObject.SetActive(true);
        effect.Play();
        float time = 6f;
        GameObjectPool.Instance.RecycleObject(effect, time);
    }

    public void PlaySmallExplosion(Vector3 point) {
        SoundManager.PlaySoundAtPoint(SoundManager.Instance.database.GetRandomClip("Explosion"), point).volume = .75f;
        Quaternion rot = Random.rotation;
        var effect = GameObjectPool.Instance.CreateObject(smallExplosion);
        effect.transform.SetPositionAndRotation(point, rot);
        effect.gameObject.SetActive(true);
        effect.Play();
        float time = 6f;
        GameObjectPool.Instance.RecycleObject(effect, time);
    }

    public void PlayTinyExplosion(Vector3 point) {
        SoundManager.PlaySoundAtPoint(SoundManager.Instance.database.GetRandomClip("Explosion"), point).volume = .5f;
        // Tiny explosions only spin around the Y axis, where the larger ones get a full random
        // rotation.
        Quaternion rot = Quaternion.Euler(0, Random.value * 360, 0);
        var effect = GameObjectPool.Instance.CreateObject(tinyExplosion);
        effect.transform.SetPositionAndRotation(point, rot);
        effect.gameObject.SetActive(true);
        effect.Play();
        float time = 3f;
        GameObjectPool.Instance.RecycleObject(effect, time);
    }

    public void PlayHitExplosion(Collision collision) {
        // Only the first contact is used; the effect is oriented along that contact's surface
        // normal.
        ContactPoint contact = collision.GetContact(0);
        SoundManager.PlaySoundAtPoint(SoundManager.Instance.database.GetRandomClip("Explosion"), contact.point).volume = .5f;

        Vector3 point = contact.point;
        Quaternion rot = Quaternion.LookRotation(contact.normal);
        var effect = GameObjectPool.Instance.CreateObject(hitExplosion);
        effect.transform.SetPositionAndRotation(point, rot);
        effect.gameObject.SetActive(true);
        effect.Play();
        float time = 3f;
        GameObjectPool.Instance.RecycleObject(effect, time);
    }

    public void PlayRockExplosion(Vector3 point) {
        // A single shared instance is repositioned and played rather than pooled copies, so every
        // call drives the same system.
        rockExplosion.transform.position = point;
        rockExplosion.Play();
    }

    public void PlayNebulaExplosion(Vector3 point) {
        Quaternion rot = Random.rotation;
        // Creates the object through the pool with its position and rotation passed directly,
        // rather than setting the transform afterwards.
        GameObjectPool.Instance.CreateObject(nebulaExplosion.gameObject, point, rot);
    }

    public void PlayGravityWave(Vector3 point) {
        // Uses the deep-explosion sound group, and keeps the rotation the pooled object already
        // has.
        SoundManager.PlaySoundAtPoint(SoundManager.Instance.database.GetRandomClip("DeepExplosion"), point).volume = .5f;
        var effect = GameObjectPool.Instance.CreateObject(gravityWave);
        effect.transform.position = point;
        effect.Play();
        float time = 3f;
        GameObjectPool.Instance.RecycleObject(effect, time);
    }
}
