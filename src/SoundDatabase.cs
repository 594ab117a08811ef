/*
 * A scene component that holds fixed UI clips plus named clip groups set in the Inspector.
 * GetRandomClip picks one clip at random from the group with a given name.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using Random = UnityEngine.Random;

public class SoundDatabase : MonoBehaviour
{
    [Serializable]
    public class AudioClips
    {
        public string name;
        public AudioClip[] clips;
    }

    [Header("-- UI 音效 -----------------")] public AudioClip button_fadein;
    public AudioClip button_hover;
    public AudioClip button_on;
    public AudioClip button_off;
    public AudioClip button_invalid;
    [Header("-- 其他音效 -----------------")] [SerializeField]
    private List<AudioClips> Clips;

    public AudioClips GetClips(string audioName)
    {
        // Returns the first group whose name matches, or null if none does. Later groups with the
        // same name are never returned.
        return Clips.Where(a => a.name == audioName).FirstOrDefault();
    }

    public AudioClip GetRandomClip(string audioName)
    {
        AudioClips clips = GetClips(audioName);
        if (clips == null)
        {
            Debug.LogError("GetRandomClip.clips == null");
            return null;
        }

        // Random.Range with int arguments excludes the upper bound, so the index runs from 0 to
        // Length-1.
        return clips.clips[Random.Range(0, clips.clips.Length)];
    }
}
