// Stand-in for UnityEngine.AudioSource and AudioClip: what plays and for how long (clip length over pitch, on the game's clock); no sound is made.
using UnityEngine.Audio;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

        /// <summary>Host side too: a clip of lengthSamples / frequency seconds.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
        }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public AudioMixerGroup outputAudioMixerGroup;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;
        [EngineState] float playedAt = float.NaN;
        [EngineState] float playLength;

        // True after Play until the clip has played through (at this pitch), a looping clip until Stop.
        public bool isPlaying
        {
            get
            {
                if (float.IsNaN(playedAt)) return false;
                return loop || Time.time - playedAt < playLength;
            }
        }

        public void Play()
        {
            if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            if (clip == null) return;
            playedAt = Time.time;
            playLength = clip.length / Mathf.Max(Mathf.Abs(pitch), 0.01f);
        }

        public void Stop() { playedAt = float.NaN; }

        void OnDisable() { Stop(); }
    }
}
