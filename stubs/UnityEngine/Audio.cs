// Stand-in for Unity's audio: nothing is heard; AudioSource and AudioMixer hold state, a placeholder clip "plays" for its length.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        /// Stand-in constructor: a silent placeholder clip of the given length in seconds.
        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        public float length { get; }
    }

    public sealed class AudioSource : Behaviour
    {
        private double _startedAt;
        private bool _playing;

        public AudioClip clip;
        public float volume = 1f;
        public bool loop;

        /// True from Play until the clip's length has passed (for ever when looping), unless stopped.
        public bool isPlaying
        {
            get { return _playing && clip != null && (loop || Host.Now < _startedAt + clip.length); }
        }

        public void Play()
        {
            PlayDelayed(0f);
        }

        public void PlayDelayed(float delay)
        {
            _startedAt = Host.Now + delay;
            _playing = true;
        }

        public void Stop()
        {
            _playing = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
        }
    }
}

namespace UnityEngine.Audio
{
    public sealed class AudioMixer : Object
    {
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        private readonly Dictionary<string, AudioMixerSnapshot> _snapshots = new Dictionary<string, AudioMixerSnapshot>();

        public bool SetFloat(string name, float value)
        {
            _floats[name] = value;
            return true;
        }

        /// The value last set; false if none was.
        public bool GetFloat(string name, out float value)
        {
            return _floats.TryGetValue(name, out value);
        }

        public AudioMixerSnapshot FindSnapshot(string name)
        {
            AudioMixerSnapshot snapshot;
            if (!_snapshots.TryGetValue(name, out snapshot)) _snapshots[name] = snapshot = new AudioMixerSnapshot(name);
            return snapshot;
        }

        public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach)
        {
        }
    }

    public sealed class AudioMixerSnapshot : Object
    {
        internal AudioMixerSnapshot(string name)
        {
            this.name = name;
        }
    }
}
