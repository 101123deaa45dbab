using System;
using System.IO;
using System.Text;
using UnityEngine;

namespace Phonics
{
    /// <summary>
    /// Sample work on recorded clips: trims silence at both ends, pads both ends with silence,
    /// and writes a clip as a 16-bit PCM WAV file or WAV bytes. A clip it returns has the
    /// channels and frequency of the one it was given; it is a new clip, except when a trim
    /// finds no sound and returns the clip given.
    /// </summary>
    public static class SaveWav
    {
        /// <summary>
        /// Trims the frames at both ends whose samples all lie within -min..min. A clip with no
        /// louder sample is returned as it is.
        /// </summary>
        public static AudioClip TrimSilence(AudioClip clip, float min)
        {
            return TrimSilence(clip, min, true);
        }

        /// <summary>
        /// Trims the frames at both ends whose samples are all at most min, comparing the signed
        /// sample, not its absolute value. A clip with no greater sample is returned as it is.
        /// </summary>
        public static AudioClip TrimSilenceNoAbsolute(AudioClip clip, float min)
        {
            return TrimSilence(clip, min, false);
        }

        private static AudioClip TrimSilence(AudioClip clip, float min, bool absolute)
        {
            var channels = clip.channels;
            var samples = new float[clip.samples * channels];
            clip.GetData(samples, 0);

            // The first and last frame that hold a sample above min, on any channel.
            int first = -1;
            int last = -1;
            for (int i = 0; i < samples.Length; ++i)
            {
                var sample = absolute ? Math.Abs(samples[i]) : samples[i];
                if (sample > min)
                {
                    if (first < 0)
                        first = i / channels;
                    last = i / channels;
                }
            }

            Debug.Log("SaveWav.TrimSilence.0  clip: " + clip.name + "  samples: " + clip.samples + "  first: " + first + "  last: " + last + "  absolute: " + absolute);
            if (first < 0)
            {
                return clip;
            }

            var frameCount = last - first + 1;
            var trimmed = new float[frameCount * channels];
            Array.Copy(samples, first * channels, trimmed, 0, trimmed.Length);

            var result = AudioClip.Create(clip.name, frameCount, channels, clip.frequency, false);
            result.SetData(trimmed, 0);
            return result;
        }

        /// <summary>
        /// Adds seconds of silence at the start and at the end. With 0 seconds the result is a
        /// copy of the clip.
        /// </summary>
        public static AudioClip AttachSilence(AudioClip clip, float seconds)
        {
            var channels = clip.channels;
            var samples = new float[clip.samples * channels];
            clip.GetData(samples, 0);

            var silenceFrames = (int)(seconds * clip.frequency);
            var frameCount = clip.samples + silenceFrames * 2;
            var attached = new float[frameCount * channels];
            Array.Copy(samples, 0, attached, silenceFrames * channels, samples.Length);

            Debug.Log("SaveWav.AttachSilence.0  clip: " + clip.name + "  samples: " + clip.samples + "  silenceFrames: " + silenceFrames);
            var result = AudioClip.Create(clip.name, frameCount, channels, clip.frequency, false);
            result.SetData(attached, 0);
            return result;
        }

        /// <summary>
        /// Writes the clip to path/filename as a 16-bit PCM WAV file; the folder is made if it
        /// is missing.
        /// </summary>
        public static void SaveToFile(string filename, AudioClip clip, string path)
        {
            var filepath = Path.Combine(path, filename);
            Debug.Log("SaveWav.SaveToFile.0  filepath: " + filepath);

            Directory.CreateDirectory(path);
            byte[] bytes;
            SaveToMemory(clip, out bytes);
            File.WriteAllBytes(filepath, bytes);
        }

        /// <summary>
        /// The clip as the bytes of a 16-bit PCM WAV file: a 44-byte header, then the samples,
        /// channels interleaved, clamped to -1..1.
        /// </summary>
        public static void SaveToMemory(AudioClip clip, out byte[] bytes)
        {
            var channels = clip.channels;
            var samples = new float[clip.samples * channels];
            clip.GetData(samples, 0);

            var dataSize = samples.Length * 2;
            using (var stream = new MemoryStream(44 + dataSize))
            using (var writer = new BinaryWriter(stream))
            {
                writer.Write(Encoding.ASCII.GetBytes("RIFF"));
                writer.Write(36 + dataSize);
                writer.Write(Encoding.ASCII.GetBytes("WAVE"));

                writer.Write(Encoding.ASCII.GetBytes("fmt "));
                writer.Write(16);
                writer.Write((short)1);
                writer.Write((short)channels);
                writer.Write(clip.frequency);
                writer.Write(clip.frequency * channels * 2);
                writer.Write((short)(channels * 2));
                writer.Write((short)16);

                writer.Write(Encoding.ASCII.GetBytes("data"));
                writer.Write(dataSize);
                foreach (var sample in samples)
                {
                    writer.Write((short)(Math.Clamp(sample, -1f, 1f) * short.MaxValue));
                }

                writer.Flush();
                bytes = stream.ToArray();
            }
            Debug.Log("SaveWav.SaveToMemory.0  clip: " + clip.name + "  bytes: " + bytes.Length);
        }
    }
}
