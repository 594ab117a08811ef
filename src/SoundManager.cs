/*
 * Singleton for game audio. Static helpers spawn one-shot 2D sound objects that destroy
 * themselves, while UI cues share one AudioSource whose clip comes from the sound database. It
 * also sets the mixer's game volume and keeps a growable pool of sources.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class SoundManager : BaseSingleton<SoundManager>
{
    public SoundDatabase database;

    AudioSource uiSource;
    AudioSource hitSource;

    List<AudioSource> Sources = new List<AudioSource>();

    [Space(10)]
    public AudioMixer audioMixer;
    public AudioMixerGroup baseAudioMixer;
    public AudioMixerGroup backgroundAudioMixer;
    public AudioMixerGroup carAudioMixer;
    public AudioMixerGroup engineAudioMixer;
    public AudioMixerGroup uiAudioMixer;

    [SerializeField] AudioSource uiClick;

    /// <summary>
    /// The temporary object is destroyed after the clip's length, so the returned source is valid
    /// only until then; spatialBlend 0 plays it as 2D.
    /// </summary>
    public static AudioSource PlaySound(AudioClip audioClip)
    {
        GameObject obj = new GameObject("AudioTemp_" + Time.time);
        AudioSource source = obj.AddComponent<AudioSource>();
        source.spatialBlend = 0;
        source.clip = audioClip;
        source.Play();
        GameObject.Destroy(obj, audioClip.length);
        return source;
    }

    /// <summary>
    /// A null or empty array returns null.
    /// </summary>
    public static AudioSource PlayRamdomSound(AudioClip[] audioClips)
    {
        if (audioClips == null || audioClips.Length < 1)
            return null;
        return PlaySound(audioClips[Random.Range(0, audioClips.Length)]);
    }

    public static AudioSource PlaySoundAtPoint(AudioClip audioClip, Vector3 point)
    {
        GameObject obj = new GameObject("AudioTemp_" + Time.time);
        AudioSource source = obj.AddComponent<AudioSource>();
        source.spatialBlend = 0;
        source.clip = audioClip;
        source.Play();
        GameObject.Destroy(obj, audioClip.length);
        return source;
    }

    public static AudioSource PlayRamdomSoundAtPoint(AudioClip[] audioClips, Vector3 point)
    {
        if (audioClips == null || audioClips.Length < 1)
            return null;
        return PlaySoundAtPoint(audioClips[Random.Range(0, audioClips.Length)], point);
    }


    /// <summary>
    /// Creates the sources at runtime with playOnAwake off. uiClick is replaced here, so any value
    /// set in the inspector is not kept.
    /// </summary>
    protected override void Init()
    {
        base.Init();

        uiSource = gameObject.AddComponent<AudioSource>();
        uiSource.outputAudioMixerGroup = uiAudioMixer;
        uiSource.playOnAwake = false;
        uiSource.loop = false;

        hitSource = gameObject.AddComponent<AudioSource>();
        hitSource.outputAudioMixerGroup = carAudioMixer;
        hitSource.playOnAwake = false;
        hitSource.loop = false;

        uiClick = gameObject.AddComponent<AudioSource>();
        uiClick.transform.parent = transform;
        uiClick.spatialBlend = 0;
    }

    private void OnDestroy()
    {
        base.OnDestroy();
        Sources = null;
    }

    /// <summary>
    /// Reuses the first source that is not playing, otherwise adds and keeps a new one, so the pool
    /// only grows.
    /// </summary>
    private AudioSource GetFreeSource()
    {
        foreach (AudioSource source in Sources)
        {
            if (!source.isPlaying)
            {
                return source;
            }
        }

        AudioSource newSource = gameObject.AddComponent<AudioSource>();
        newSource.playOnAwake = false;
        newSource.loop = false;
        Sources.Add(newSource);

        return newSource;
    }

    /// <summary>
    /// Maps 0..1 onto the exposed "GameVolume" parameter as decibels from -80 to 20: 0 gives -80,
    /// 0.8 gives 0 and 1 gives 20.
    /// </summary>
    public void SetVolume(float volume)
    {
        audioMixer.SetFloat("GameVolume", volume * 100 - 80);
    }

    /// <summary>
    /// All UI cues share uiClick, so a new cue cuts off any cue still playing.
    /// </summary>
    public void PlayOnClick(bool isCancel = false)
    {
        uiClick.clip = isCancel ? database.button_on : database.button_off;
        uiClick.Play();
    }

    public void PlayOnClickInvalid()
    {
        uiClick.clip = database.button_invalid;
        uiClick.Play();
    }

    public void PlayOnHover()
    {
        uiClick.clip = database.button_hover;
        uiClick.Play();
    }

    public void PlayOnFadein()
    {
        uiClick.clip = database.button_fadein;
        uiClick.Play();
    }
}
