// Stand-in for the engine's sound: clips and sources keep their state and make no sound; the mixer takes its settings.

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length => 0f;
    }

    /// <summary>Play (or PlayOneShot) marks it playing until Stop (no clip has a length here).</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;

        public void PlayOneShot(AudioClip clip) => isPlaying = true;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        public bool SetFloat(string name, float value) => true;
    }
}
