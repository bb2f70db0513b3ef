// Stand-in for the 2D Toolkit's tk2dSpriteAnimator and tk2dSpriteAnimationClip; plain replacement: there is no clip data,
// so every clip plays once for a fixed ClipLength of game time and then raises AnimationCompleted.
using System;
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteAnimationClip
{
}

public class tk2dSpriteAnimator : MonoBehaviour
{
    // Not tk2d API: how long every clip plays, in seconds of game time.
    public const float ClipLength = 0.5f;

    public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;

    readonly Dictionary<string, tk2dSpriteAnimationClip> clips = new Dictionary<string, tk2dSpriteAnimationClip>();
    float clipTime;

    public tk2dSpriteAnimationClip CurrentClip { get; private set; }
    public bool Playing { get; private set; }

    public void Play(string name)
    {
        tk2dSpriteAnimationClip clip;
        if (!clips.TryGetValue(name, out clip))
            clips[name] = clip = new tk2dSpriteAnimationClip();
        if (Playing && CurrentClip == clip)
            return;
        CurrentClip = clip;
        clipTime = 0f;
        Playing = true;
    }

    public void StopAndResetFrame()
    {
        Playing = false;
        clipTime = 0f;
    }

    void Update()
    {
        if (!Playing)
            return;
        clipTime += Time.deltaTime;
        if (clipTime < ClipLength)
            return;
        Playing = false;
        if (AnimationCompleted != null)
            AnimationCompleted(this, CurrentClip);
    }
}
