// Part of the plain stand-in for the Unity engine (not the engine itself): silent audio that keeps time.
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        [NonSerialized] int sampleCount, rate;

        public float length { get { return rate <= 0 ? 0f : (float)sampleCount / rate; } }

        /// <summary>
        /// The channels and stream arguments are dropped, and only the name and the length in
        /// seconds are kept, unlike Unity, whose clip also reports its channels and frequency.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip c = new AudioClip();
            c.name = name;
            c.sampleCount = lengthSamples;
            c.rate = frequency;
            return c;
        }

        // The length from a WAV header (fmt and data chunks), or from an Ogg Vorbis stream's last granule
        // position; a clip of one second when neither can be read.
        internal static AudioClip FromFile(string name, byte[] d)
        {
            int ch, hz, count;
            if (!Wav(d, out ch, out hz, out count) && !Ogg(d, out ch, out hz, out count)) { ch = 2; hz = 44100; count = 44100; }
            return Create(name, count, ch, hz, false);
        }

        static int I32(byte[] d, int i) { return d[i] | (d[i + 1] << 8) | (d[i + 2] << 16) | (d[i + 3] << 24); }

        static bool Wav(byte[] d, out int ch, out int hz, out int count)
        {
            ch = hz = count = 0;
            if (d.Length < 12 || d[0] != 'R' || d[1] != 'I' || d[2] != 'F' || d[3] != 'F' || d[8] != 'W' || d[9] != 'A' || d[10] != 'V' || d[11] != 'E') return false;
            int bits = 0;
            for (int i = 12; i + 8 <= d.Length; )
            {
                string id = System.Text.Encoding.ASCII.GetString(d, i, 4);
                int size = I32(d, i + 4);
                if (id == "fmt " && i + 24 <= d.Length)
                {
                    ch = d[i + 10] | (d[i + 11] << 8);
                    hz = I32(d, i + 12);
                    bits = d[i + 22] | (d[i + 23] << 8);
                }
                else if (id == "data")
                {
                    int frame = ch * Math.Max(1, bits / 8);
                    if (frame <= 0 || hz <= 0) return false;
                    count = Math.Min(size, d.Length - i - 8) / frame;
                    return true;
                }
                if (size < 0) return false;
                i += 8 + size + (size & 1);
            }
            return false;
        }

        static bool Ogg(byte[] d, out int ch, out int hz, out int count)
        {
            ch = hz = count = 0;
            if (d.Length < 64 || d[0] != 'O' || d[1] != 'g' || d[2] != 'g' || d[3] != 'S') return false;
            int v = 27 + d[26];
            if (v + 16 > d.Length || d[v] != 1 || d[v + 1] != 'v') return false;
            ch = d[v + 11];
            hz = I32(d, v + 12);
            for (int i = d.Length - 27; i >= 0; i--)
            {
                if (d[i] != 'O' || d[i + 1] != 'g' || d[i + 2] != 'g' || d[i + 3] != 'S') continue;
                long granule = BitConverter.ToInt64(d, i + 6);
                if (granule <= 0 || hz <= 0) return false;
                count = (int)Math.Min(int.MaxValue, granule);
                return true;
            }
            return false;
        }
    }

    // Plays silently: isPlaying holds from Play until the clip's length has passed (always, when looping).
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool ignoreListenerVolume;
        float vol = 1f;
        [NonSerialized] bool playing;
        [NonSerialized] double startedAt;

        public float volume
        {
            get { return vol; }
            set { vol = Math.Max(0f, Math.Min(1f, value)); }
        }

        public bool isPlaying
        {
            get
            {
                if (!playing) return false;
                if (clip == null || !isActiveAndEnabled || (!loop && Engine.time - startedAt >= clip.length)) playing = false;
                return playing;
            }
        }

        public void Play()
        {
            if (clip == null || !isActiveAndEnabled) { playing = false; return; }
            playing = true;
            startedAt = Engine.time;
        }

        public void Stop() { playing = false; }
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }
}
