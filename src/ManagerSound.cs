using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays every sound as a copy of the sound-source prefab. A channel plays one sound at a time and
/// the others wait their turn; a sound's volume is its group's volume times the global one.
/// </summary>
public static class ManagerSound
{
    public const int CH_FIRST_FREE = -1;
    // Narrations play one after another on their own channel; the first free channel is looked
    // for above it.
    public const int CH_NARRATIONS = 0;

    public const int GROUP_BACKGROUND = 0;
    public const int GROUP_NARRATIONS = 1;
    public const int GROUP_EFFECTS = 2;

    static GameObject soundSource;
    static float globalVolume = 1;
    static float[] groupVolumes = { 1, 1, 1 };
    static List<ManagerSoundSource>[] groups;
    // The playing sound of each channel comes first, the waiting ones after it.
    static Dictionary<int, List<ManagerSoundSource>> channels;
    static Dictionary<ManagerSoundSource, float> volumes;
    static Dictionary<string, AudioClip> narrations = new Dictionary<string, AudioClip>();

    public static void Init(GameObject soundSource)
    {
        ManagerSound.soundSource = soundSource;
        groups = new[] { new List<ManagerSoundSource>(), new List<ManagerSoundSource>(), new List<ManagerSoundSource>() };
        channels = new Dictionary<int, List<ManagerSoundSource>>();
        volumes = new Dictionary<ManagerSoundSource, float>();
        UnloadNarrations();
        LoadNarrations();
    }

    public static void SetGlobalVolume(float volume)
    {
        globalVolume = volume;
        UpdateVolumes();
    }

    public static void SetBackgroundVolume(float volume)
    {
        groupVolumes[GROUP_BACKGROUND] = volume;
        UpdateVolumes();
    }

    public static void SetEffectVolume(float volume)
    {
        groupVolumes[GROUP_EFFECTS] = volume;
        UpdateVolumes();
    }

    public static void SetNarrationVolume(float volume)
    {
        groupVolumes[GROUP_NARRATIONS] = volume;
        UpdateVolumes();
    }

    static void UpdateVolumes()
    {
        for (int g = 0; g < groups.Length; g++)
        {
            foreach (ManagerSoundSource s in groups[g])
            {
                s.source.volume = volumes[s] * groupVolumes[g] * globalVolume;
            }
        }
    }

    /// <summary>
    /// group is 0 background, 1 narrations, 2 effects; volume is this sound's own factor on top of
    /// its group's volume.
    /// </summary>
    public static ManagerSoundSource PlaySound(AudioClip clip, bool loop, int channel, int group, float volume)
    {
        if (channel == CH_FIRST_FREE)
        {
            channel = CH_NARRATIONS + 1;
            while (channels.ContainsKey(channel) && channels[channel].Count > 0)
                channel++;
        }
        if (!channels.ContainsKey(channel))
            channels[channel] = new List<ManagerSoundSource>();

        GameObject go = Object.Instantiate(soundSource);
        Object.DontDestroyOnLoad(go);
        ManagerSoundSource sound = go.GetComponent<ManagerSoundSource>();
        sound.Init(clip, loop, channel, groups[group]);
        groups[group].Add(sound);
        volumes[sound] = volume;
        sound.source.volume = volume * groupVolumes[group] * globalVolume;

        channels[channel].Add(sound);
        if (channels[channel].Count == 1)
            sound.Play();
        return sound;
    }

    public static void PlayEffect(AudioClip clip)
    {
        if (clip == null)
            return;
        PlaySound(clip, false, CH_FIRST_FREE, GROUP_EFFECTS, 1);
    }

    /// <summary>
    /// Plays the narration of that name in the player's language, after the ones still playing.
    /// </summary>
    public static void PlayNarration(string name)
    {
        AudioClip clip;
        if (narrations.TryGetValue(name, out clip))
            PlaySound(clip, false, CH_NARRATIONS, GROUP_NARRATIONS, 1);
    }

    public static void DiscardSound(ManagerSoundSource sound)
    {
        sound.reference.Remove(sound);
        volumes.Remove(sound);
        channels[sound.channel].Remove(sound);
    }

    /// <summary>
    /// Starts the channel's next waiting sound, if its first one is not already playing.
    /// </summary>
    public static void HitNext(int channel)
    {
        List<ManagerSoundSource> queue = channels[channel];
        if (queue.Count > 0 && !queue[0].source.isPlaying && !queue[0].paused)
            queue[0].Play();
    }

    public static void LoadNarrations()
    {
        foreach (AudioClip clip in Resources.LoadAll<AudioClip>("Narrations/" + ManagerUser.UserInfo.Language))
            narrations[clip.name] = clip;
    }

    public static void UnloadNarrations()
    {
        narrations.Clear();
    }

    /// <summary>
    /// The clip of the same name in the player's language, or the clip itself where there is none.
    /// </summary>
    public static AudioClip FindNarration(AudioClip clip)
    {
        AudioClip narration;
        if (clip != null && narrations.TryGetValue(clip.name, out narration))
            return narration;
        return clip;
    }
}
