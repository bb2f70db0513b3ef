using UnityEngine;

/// <summary>
/// Static entry to BMSound. The music and sound switches are kept in PlayerPrefs.
/// </summary>
public static class BMSoundHelper
{
    const string KEY_BGM = "BMSound.EnableBGM";
    const string KEY_SFX = "BMSound.EnableSFX";

    /// <summary>
    /// Music switch, on by default. Turning it off stops every BGM channel.
    /// </summary>
    public static bool EnableBGM
    {
        get { return PlayerPrefs.GetInt(KEY_BGM, 1) == 1; }
        set
        {
            PlayerPrefs.SetInt(KEY_BGM, value ? 1 : 0);
            PlayerPrefs.Save();
            if (!value) BMSound.Instance.StopAllBGM();
        }
    }

    /// <summary>
    /// Sound-effect switch, on by default. Turning it off stops the effects playing.
    /// </summary>
    public static bool EnableSFX
    {
        get { return PlayerPrefs.GetInt(KEY_SFX, 1) == 1; }
        set
        {
            PlayerPrefs.SetInt(KEY_SFX, value ? 1 : 0);
            PlayerPrefs.Save();
            if (!value) BMSound.Instance.StopAllSFX();
        }
    }

    public static float VolumeBGM
    {
        get { return BMSound.Instance.VolumeBGM; }
        set { BMSound.Instance.SetVolumeBGM(value); }
    }

    public static void PlayBGM(string name, int index = 0, bool loop = true, bool reservePause = false)
    {
        BMSound.Instance.PlayBGM(name, index, loop, reservePause);
    }

    public static void StopBGM(int index = 0, bool pause = false, float fadeTime = 0f)
    {
        BMSound.Instance.StopBGM(index, pause, fadeTime);
    }

    public static void Play(string name, bool loop = false, float volume = 1f)
    {
        BMSound.Instance.Play(name, loop, volume);
    }

    public static bool IsPlaying(string name)
    {
        return BMSound.Instance.IsPlaying(name);
    }

    public static void SetMaxChannelForClip(string name, int count)
    {
        BMSound.Instance.SetMaxChannelForClip(name, count);
    }
}
