// Plain stand-in for Unity's audio, the speaker's part: sources keep their playing time, and each clip that starts
// while it can be heard is recorded for the host to print.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioListener : Behaviour
    {
        /// <summary>Pauses every source but those that ignore the pause.</summary>
        public static bool pause { get; set; }
    }

    public class AudioSource : Behaviour
    {
        /// <summary>The clips heard since the host last cleared the list.</summary>
        public static List<string> heard = new List<string>();

        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool ignoreListenerPause;
        public float time;
        public bool isPlaying { get; private set; }

        bool Paused => AudioListener.pause && !ignoreListenerPause;

        public void Play()
        {
            time = 0f;
            isPlaying = clip != null;
            bool listened = false;
            foreach (AudioListener listener in FindObjectsOfType<AudioListener>()) listened |= listener.enabled;
            if (isPlaying && listened && !Paused) heard.Add(clip.name);
        }

        internal void Advance(float seconds)
        {
            if (!isPlaying || Paused) return;
            time += seconds * pitch;
            if (time < clip.length) return;
            if (loop) time %= clip.length;
            else
            {
                time = 0f;
                isPlaying = false;
            }
        }
    }
}
