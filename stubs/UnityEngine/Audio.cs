// Stand-in for the Unity engine: audio sources and mixer snapshots, which keep what plays and which
// snapshot is current, and make no sound.
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioSource : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        /// <summary>The snapshot last transitioned to.</summary>
        public AudioMixerSnapshot current;
    }

    public class AudioMixerSnapshot : Object
    {
        public AudioMixer audioMixer;

        public void TransitionTo(float timeToReach) => audioMixer.current = this;
    }
}
