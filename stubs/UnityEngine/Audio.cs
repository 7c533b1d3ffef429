// Part of the stand-in for the Unity engine: audio sources and clips. Nothing is heard;
// a source remembers what is set and whether it was told to play.
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        float _volume = 1f;
        bool _playing;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }

        /// <summary>Kept in 0..1 as in Unity, so fade-out loops that subtract 0.1 end at 0.</summary>
        public float volume
        {
            get => _volume;
            set => _volume = Mathf.Clamp01(value);
        }

        /// <summary>True from Play until Stop (clips have no length here).</summary>
        public bool isPlaying => _playing;

        public void Play() { _playing = true; }
        public void Stop() { _playing = false; }
        /// <summary>The clip of the last PlayOneShot, for a test to tell which sound was played.</summary>
        public AudioClip lastOneShot { get; private set; }

        public void PlayOneShot(AudioClip clip) { lastOneShot = clip; }
        public void PlayOneShot(AudioClip clip, float volumeScale) { lastOneShot = clip; }
    }
}
