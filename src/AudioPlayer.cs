using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Plays clips on AudioSources of its own, routed to the mixer group of the given name.
/// </summary>
public class AudioPlayer : MonoBehaviour
{
    public static AudioPlayer Instance { get; private set; }

    public List<AudioMixerGroup> MixerGroups = new List<AudioMixerGroup>();

    public void Awake()
    {
        Instance = this;
    }

    public void PlayClip(AudioClip clip, bool loop, string mixerGroup)
    {
        AudioSource source = gameObject.AddComponent<AudioSource>();
        source.clip = clip;
        source.loop = loop;
        source.outputAudioMixerGroup = MixerGroups.Find(group => group.name == mixerGroup);
        source.Play();
    }
}
