// Stand-in of Unity's AudioClip, AudioSource and AudioListener (UnityEngine), written for this
// project's scripts; not Unity's code. Nothing is heard: playing a clip prints a line in its place.
using System;
using System.Globalization;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new() { name = name, length = (float)lengthSamples / frequency };

        // Reads the length from a RIFF/WAVE file's fmt and data chunks.
        internal static AudioClip FromWav(byte[] bytes)
        {
            int channels = 1, sampleRate = 44100, bitsPerSample = 16, dataSize = 0;
            for (int pos = 12; pos + 8 <= bytes.Length;)
            {
                string id = System.Text.Encoding.ASCII.GetString(bytes, pos, 4);
                int size = BitConverter.ToInt32(bytes, pos + 4);
                if (id == "fmt ")
                {
                    channels = BitConverter.ToInt16(bytes, pos + 10);
                    sampleRate = BitConverter.ToInt32(bytes, pos + 12);
                    bitsPerSample = BitConverter.ToInt16(bytes, pos + 22);
                }
                else if (id == "data")
                {
                    dataSize = size;
                }
                pos += 8 + size + (size & 1);
            }
            return new AudioClip { length = (float)dataSize / (channels * bitsPerSample / 8) / sampleRate };
        }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        /// <summary>
        /// This volume is stored as given; Unity clamps AudioSource.volume to 0–1.
        /// </summary>
        public float volume { get; set; } = 1f;
        public float spatialBlend { get; set; }
        public float dopplerLevel { get; set; } = 1f;
        public bool loop { get; set; }
        /// <summary>
        /// Nothing reads playOnAwake here, so a source never starts by itself, unlike Unity, which
        /// plays the clip on enable when it is true.
        /// </summary>
        public bool playOnAwake { get; set; } = true;
        public float time { get; set; }
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
            Debug.Log($"play {clip?.name} {volume.ToString("0.###", CultureInfo.InvariantCulture)}");
        }

        public void Stop()
        {
            isPlaying = false;
            time = 0f;
        }

        private void Update()
        {
            if (!isPlaying || AudioListener.pause)
                return;

            time += Time.deltaTime;
            if (time < clip.length)
                return;
            if (loop)
                time %= Mathf.Max(clip.length, Mathf.Epsilon);
            else
                Stop();
        }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}
