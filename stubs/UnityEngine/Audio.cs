// Stand-in for Unity's audio: clips have a length, sources know what plays and for how long; no sound is made.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public int samples { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f;
        public bool loop;
        [NonSerialized] bool looping;
        [NonSerialized] float endTime;

        public bool isPlaying => looping || Time.unscaledTime < endTime;

        float Duration(AudioClip c) => pitch == 0 ? Mathf.Infinity : c.length / Mathf.Abs(pitch);

        public void Play()
        {
            if (clip == null) return;
            looping = loop;
            endTime = Time.unscaledTime + Duration(clip);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            // volumeScale is ignored here; in Unity it scales the one-shot's loudness.
            if (clip != null) endTime = Mathf.Max(endTime, Time.unscaledTime + Duration(clip));
        }
    }
}
