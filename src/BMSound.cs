using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays clips loaded by name through Resources. BGM runs on numbered channels, one AudioSource
/// each; sound effects share a growing set of AudioSources. Created on first use as a
/// DontDestroyOnLoad object named "BMSound".
/// </summary>
public class BMSound : MonoBehaviour
{
    class Channel
    {
        public AudioSource source;
        public bool reservePause;
        public bool paused;
        public IEnumerator fade;
    }

    static BMSound instance;

    static BMSound()
    {
        Engine.Resetting += () => instance = null;
    }

    public static BMSound Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("BMSound");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<BMSound>();
            }
            return instance;
        }
    }

    Dictionary<int, Channel> bgmChannels = new Dictionary<int, Channel>();
    List<AudioSource> sfxSources = new List<AudioSource>();
    Dictionary<string, int> maxChannels = new Dictionary<string, int>();

    public float VolumeBGM { get; private set; } = 1f;

    Channel GetChannel(int index)
    {
        Channel channel;
        if (!bgmChannels.TryGetValue(index, out channel))
        {
            channel = new Channel();
            channel.source = gameObject.AddComponent<AudioSource>();
            bgmChannels.Add(index, channel);
        }
        return channel;
    }

    void StopFade(Channel channel)
    {
        if (channel.fade != null)
        {
            StopCoroutine(channel.fade);
            channel.fade = null;
        }
    }

    /// <summary>
    /// Starts the clip on the BGM channel at VolumeBGM unless BGM is off. The clip already playing
    /// there keeps playing. With reservePause the channel pauses while the app is paused.
    /// </summary>
    public void PlayBGM(string name, int index = 0, bool loop = true, bool reservePause = false)
    {
        if (!BMSoundHelper.EnableBGM) return;
        AudioClip clip = Resources.Load<AudioClip>(name);
        if (clip == null) return;

        Channel channel = GetChannel(index);
        StopFade(channel);
        channel.reservePause = reservePause;
        channel.paused = false;
        channel.source.volume = VolumeBGM;
        if (channel.source.clip == clip && channel.source.isPlaying) return;

        channel.source.clip = clip;
        channel.source.loop = loop;
        channel.source.Play();
    }

    /// <summary>
    /// Stops (or pauses) the BGM channel, fading its volume to zero over fadeTime first.
    /// </summary>
    public void StopBGM(int index = 0, bool pause = false, float fadeTime = 0f)
    {
        Channel channel;
        if (!bgmChannels.TryGetValue(index, out channel)) return;
        StopFade(channel);
        if (fadeTime > 0f && channel.source.isPlaying)
        {
            channel.fade = CoFadeOut(channel, pause, fadeTime);
            StartCoroutine(channel.fade);
        }
        else
        {
            EndBGM(channel, pause);
        }
    }

    IEnumerator CoFadeOut(Channel channel, bool pause, float fadeTime)
    {
        float from = channel.source.volume;
        for (float elapsed = 0f; elapsed < fadeTime; elapsed += Time.deltaTime)
        {
            channel.source.volume = Mathf.Lerp(from, 0f, elapsed / fadeTime);
            yield return null;
        }
        channel.fade = null;
        EndBGM(channel, pause);
    }

    void EndBGM(Channel channel, bool pause)
    {
        if (pause)
            channel.source.Pause();
        else
            channel.source.Stop();
    }

    public void StopAllBGM()
    {
        foreach (var channel in bgmChannels.Values)
        {
            StopFade(channel);
            EndBGM(channel, false);
        }
    }

    public void SetVolumeBGM(float volume)
    {
        VolumeBGM = volume;
        foreach (var channel in bgmChannels.Values)
        {
            if (channel.fade == null) channel.source.volume = volume;
        }
    }

    public void SetMaxChannelForClip(string name, int count)
    {
        maxChannels[name] = count;
    }

    int CountPlaying(AudioClip clip)
    {
        int count = 0;
        foreach (var source in sfxSources)
        {
            if (source.isPlaying && source.clip == clip) ++count;
        }
        return count;
    }

    /// <summary>
    /// Plays a sound effect unless SFX is off or the clip already plays on its maximum number of
    /// channels.
    /// </summary>
    public void Play(string name, bool loop = false, float volume = 1f)
    {
        if (!BMSoundHelper.EnableSFX) return;
        AudioClip clip = Resources.Load<AudioClip>(name);
        if (clip == null) return;

        int max;
        if (maxChannels.TryGetValue(name, out max) && CountPlaying(clip) >= max) return;

        AudioSource source = sfxSources.Find(s => !s.isPlaying);
        if (source == null)
        {
            source = gameObject.AddComponent<AudioSource>();
            sfxSources.Add(source);
        }
        source.clip = clip;
        source.loop = loop;
        source.volume = volume;
        source.Play();
    }

    public void StopAllSFX()
    {
        foreach (var source in sfxSources)
        {
            source.Stop();
        }
    }

    /// <summary>
    /// Whether the clip plays now on a BGM channel or as a sound effect.
    /// </summary>
    public bool IsPlaying(string name)
    {
        AudioClip clip = Resources.Load<AudioClip>(name);
        if (clip == null) return false;
        foreach (var channel in bgmChannels.Values)
        {
            if (channel.source.isPlaying && channel.source.clip == clip) return true;
        }
        return CountPlaying(clip) > 0;
    }

    void OnApplicationPause(bool paused)
    {
        foreach (var channel in bgmChannels.Values)
        {
            if (!channel.reservePause) continue;
            if (paused && channel.source.isPlaying)
            {
                channel.source.Pause();
                channel.paused = true;
            }
            else if (!paused && channel.paused)
            {
                channel.source.UnPause();
                channel.paused = false;
            }
        }
    }
}
