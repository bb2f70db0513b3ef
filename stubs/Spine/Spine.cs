// Stand-in for the Spine skeletal animation runtime (Spine: AnimationState, TrackEntry) and its Unity
// component (Spine.Unity: SkeletonAnimation). There is no skeleton data: every animation lasts a fixed stand-in length.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    // The animation a track plays: whether it loops and how long it has played.
    public class TrackEntry
    {
        internal readonly bool loop;
        internal float time;

        internal TrackEntry(bool loop) { this.loop = loop; }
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
            return tracks[trackIndex] = new TrackEntry(loop);
        }

        public void Update(float delta)
        {
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry e = tracks[i];
                if (e == null) continue;
                float last = e.time, end = StandInLength;
                e.time += delta;
                bool done = e.loop ? (int)(last / end) < (int)(e.time / end) : last < end && e.time >= end;
                if (done && Complete != null) Complete(this, i, (int)(e.time / end));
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
