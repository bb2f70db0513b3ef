// Stand-in for the Unity engine's AudioClip and AudioSource (plain replacement; the engine is not available).
// Nothing is heard: a clip is a named placeholder one second long, and a source only keeps time.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length => 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;

        bool playing, paused;
        float start, pausedAt;

        // From Play until the clip's length has passed (forever when looping), or Stop/Pause.
        public bool isPlaying => playing && clip != null && (loop || Time.time - start < clip.length);

        public void Play() { playing = true; paused = false; start = Time.time; }
        public void Stop() { playing = false; paused = false; }

        public void Pause()
        {
            if (!isPlaying) return;
            playing = false;
            paused = true;
            pausedAt = Time.time - start;
        }

        public void UnPause()
        {
            if (!paused) return;
            paused = false;
            playing = true;
            start = Time.time - pausedAt;
        }
    }
}
