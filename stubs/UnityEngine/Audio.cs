// Stand-in for Unity's AudioSource and AudioClip. Nothing is heard: a source keeps its clip, volume,
// pitch, loop flag and playback position as the code sets them, and is playing from Play (with a
// clip) until Stop or Pause. A clip not shipped is blank: no samples, at 44100 Hz.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        internal AudioClip() { }

        public int samples { get; internal set; }
        public int frequency { get; internal set; } = 44100;
    }

    public class AudioSource : Behaviour
    {
        bool playing;
        bool paused;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public int timeSamples { get; set; }

        public bool isPlaying { get { return playing && !paused; } }

        public void Play()
        {
            if (clip == null) return;
            playing = true;
            paused = false;
            timeSamples = 0;
        }

        public void Stop()
        {
            playing = false;
            paused = false;
            timeSamples = 0;
        }

        public void Pause() { if (playing) paused = true; }

        public void UnPause() { paused = false; }
    }
}
