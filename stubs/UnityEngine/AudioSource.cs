// Stand-in for the engine's AudioSource and AudioClip: nothing is heard. A source plays from
// Play() until Stop(), or until its clip's length (when known) has passed in real time; a disabled
// or inactive source does not play. It keeps its clip and volume.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        internal float seconds;   // the clip's length; 0 when unknown (it then plays until stopped)
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        [System.NonSerialized] internal bool playing;
        [System.NonSerialized] internal float startedAt;

        public bool isPlaying
        {
            get
            {
                if (!playing || !on || !go.activeInHierarchy) return false;
                return clip == null || clip.seconds <= 0 || Time.unscaledTime < startedAt + clip.seconds;
            }
        }

        public void Play()
        {
            if (!on || !go.activeInHierarchy) return;
            playing = true;
            startedAt = Time.unscaledTime;
        }

        // The delay is counted in samples at 44.1 kHz, as the engine counts it.
        public void Play(ulong delay)
        {
            Play();
            startedAt += delay / 44100f;
        }

        public void Stop() { playing = false; }
    }
}
