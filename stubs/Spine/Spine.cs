// Stand-in for the Spine skeletal animation runtime (Spine: AnimationState, TrackEntry, Animation) and its Unity
// component (Spine.Unity: SkeletonAnimation). There is no skeleton data: every animation lasts a fixed stand-in length.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class Animation
    {
        public Animation(string name, float duration) { Name = name; Duration = duration; }
        public string Name { get; private set; }
        public float Duration { get; private set; }
    }

    public class TrackEntry
    {
        internal TrackEntry(int trackIndex, Animation animation, bool loop) { TrackIndex = trackIndex; Animation = animation; Loop = loop; }
        public int TrackIndex { get; private set; }
        public Animation Animation { get; private set; }
        public bool Loop { get; set; }
        public float Time { get; set; }
        public float EndTime { get { return Animation.Duration; } }
        public override string ToString() { return Animation.Name; }
    }

    public class AnimationState
    {
        public const float StandInLength = 1f;

        public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);
        // Fires when a track's animation reaches its end (once for a one-shot, at every loop end for a loop).
        public event CompleteDelegate Complete;

        readonly List<TrackEntry> tracks = new List<TrackEntry>();
        internal object owner;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            while (tracks.Count <= trackIndex) tracks.Add(null);
            return tracks[trackIndex] = new TrackEntry(trackIndex, new Animation(animationName, StandInLength), loop);
        }

        public TrackEntry GetCurrent(int trackIndex) { return trackIndex < tracks.Count ? tracks[trackIndex] : null; }

        public void Update(float delta)
        {
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry e = tracks[i];
                if (e == null) continue;
                float last = e.Time, end = e.EndTime;
                e.Time += delta;
                bool done = e.Loop ? (int)(last / end) < (int)(e.Time / end) : last < end && e.Time >= end;
                if (done && Complete != null) Complete(this, i, (int)(e.Time / end));
            }
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        [System.NonSerialized] Spine.AnimationState animationState;

        // Each component owns its state (a clone made by Instantiate does not share the original's).
        public Spine.AnimationState state
        {
            get
            {
                if (animationState == null || animationState.owner != (object)this) animationState = new Spine.AnimationState { owner = this };
                return animationState;
            }
        }

        void Update()
        {
            if (animationState != null && animationState.owner == (object)this) animationState.Update(Time.deltaTime);
        }
    }
}
