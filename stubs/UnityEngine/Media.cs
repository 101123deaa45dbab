// Stand-in for Unity's audio and video: AudioClip holds samples, AudioSource plays a clip for its length in game
// time, Microphone is a one-device stand-in that hears the WAV file the player's `mic` command named (silence if
// none), VideoPlayer raises prepareCompleted on Prepare and loopPointReached after the clip's length.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        float[] data = new float[0];
        public int samples { get; private set; }
        public int channels { get; private set; } = 1;
        public int frequency { get; private set; } = 44100;
        public float length => frequency == 0 ? 0f : (float)samples / frequency;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };
        }
        public static AudioClip Silence(string name, float seconds) => Create(name, (int)(seconds * 44100), 1, 44100, false);

        public bool GetData(float[] buffer, int offsetSamples)
        {
            int start = offsetSamples * channels;
            for (int i = 0; i < buffer.Length && start + i < data.Length; i++) buffer[i] = data[start + i];
            return true;
        }
        public bool SetData(float[] buffer, int offsetSamples)
        {
            int start = offsetSamples * channels;
            for (int i = 0; i < buffer.Length && start + i < data.Length; i++) data[start + i] = buffer[i];
            return true;
        }
    }

    public enum FFTWindow { BlackmanHarris }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        // The rate of play: a clip lasts length / pitch.
        public float pitch = 1f;
        float startedAt = -1f;

        public bool isPlaying => clip != null && startedAt >= 0 && (loop || (Time.time - startedAt) * pitch < clip.length);
        public float time => startedAt < 0 || clip == null ? 0f : (Time.time - startedAt) * pitch % Math.Max(clip.length, 1e-6f);
        // What a player would let one hear is told in the log, as the AudioController stand-in does.
        public void Play()
        {
            startedAt = Time.time;
            Debug.Log("AudioSource.Play  clip: " + (clip != null ? clip.name : "none") + "  volume: " + (volume * AudioListener.volume).ToString(System.Globalization.CultureInfo.InvariantCulture));
        }
        public void Stop() { startedAt = -1f; }

        // The magnitudes of the playing samples' spectrum (a plain DFT over the window at the play position).
        public void GetSpectrumData(float[] spectrum, int channel, FFTWindow window)
        {
            Array.Clear(spectrum, 0, spectrum.Length);
            if (!isPlaying) return;
            int n = spectrum.Length * 2;
            var buf = new float[n * clip.channels];
            clip.GetData(buf, Math.Min((int)(time * clip.frequency), Math.Max(0, clip.samples - n)));
            for (int k = 0; k < spectrum.Length; k++)
            {
                double re = 0, im = 0;
                for (int i = 0; i < n; i++)
                {
                    double a = -2 * Math.PI * k * i / n, v = buf[i * clip.channels + channel];
                    re += v * Math.Cos(a); im += v * Math.Sin(a);
                }
                spectrum[k] = (float)(Math.Sqrt(re * re + im * im) / n);
            }
        }
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public static class Microphone
    {
        public static string wavFile;
        public static string[] devices => new[] { "Stand-in microphone" };
        /// <summary>
        /// Both bounds are a fixed 16000 Hz for any device name, where Unity reports the device's
        /// own range.
        /// </summary>
        public static void GetDeviceCaps(string device, out int minFreq, out int maxFreq) { minFreq = 16000; maxFreq = 16000; }
        /// <summary>
        /// Nothing happens here, where Unity's End stops the device's recording.
        /// </summary>
        public static void End(string device) { }

        /// <summary>
        /// The device and loop arguments are ignored and the whole clip is filled at once from the
        /// file, while Unity fills it as the microphone records.
        /// </summary>
        public static AudioClip Start(string device, bool loop, int lengthSec, int frequency)
        {
            Debug.Log("Microphone.Start  hears: " + (wavFile ?? "silence"));
            var clip = AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false);
            if (wavFile != null)
            {
                var heard = Wav.Read(File.ReadAllBytes(wavFile), frequency);
                clip.SetData(heard.Take(clip.samples).ToArray(), 0);
            }
            return clip;
        }
    }

    // Reads a 16-bit PCM WAV file as mono samples at the asked rate.
    public static class Wav
    {
        public static float[] Read(byte[] b, int rate)
        {
            int pos = 12, channels = 1, srcRate = rate, bits = 16;
            float[] mono = new float[0];
            while (pos + 8 <= b.Length)
            {
                string id = System.Text.Encoding.ASCII.GetString(b, pos, 4);
                int size = BitConverter.ToInt32(b, pos + 4);
                if (id == "fmt ")
                {
                    channels = BitConverter.ToInt16(b, pos + 10);
                    srcRate = BitConverter.ToInt32(b, pos + 12);
                    bits = BitConverter.ToInt16(b, pos + 22);
                }
                else if (id == "data")
                {
                    size = Math.Min(size, b.Length - pos - 8);
                    int bytes = bits / 8, frames = size / (bytes * channels);
                    mono = new float[frames];
                    for (int f = 0; f < frames; f++)
                    {
                        float sum = 0;
                        for (int c = 0; c < channels; c++)
                        {
                            int o = pos + 8 + (f * channels + c) * bytes;
                            sum += BitConverter.ToInt16(b, o) / 32768f;
                        }
                        mono[f] = sum / channels;
                    }
                }
                pos += 8 + size + (size & 1);
            }
            if (srcRate == rate) return mono;
            var result = new float[(int)((long)mono.Length * rate / srcRate)];
            for (int i = 0; i < result.Length; i++)
            {
                double x = (double)i * srcRate / rate;
                int i0 = (int)x, i1 = Math.Min(i0 + 1, mono.Length - 1);
                result[i] = (float)(mono[i0] + (mono[i1] - mono[i0]) * (x - i0));
            }
            return result;
        }
    }
}

namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        public double length = 2.0;
    }

    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public event EventHandler prepareCompleted;
        public event EventHandler loopPointReached;
        public VideoClip clip;
        public bool isPrepared { get; private set; }
        public bool isPlaying { get; private set; }
        float endsAt;

        /// <summary>
        /// The clip is ready at once and prepareCompleted is raised inside this call, where Unity
        /// prepares in the background and raises it later.
        /// </summary>
        public void Prepare()
        {
            isPrepared = true;
            prepareCompleted?.Invoke(this);
        }
        public void Play()
        {
            isPlaying = true;
            endsAt = Time.time + (float)(clip != null ? clip.length : 0.0);
        }
        public void Stop() { isPlaying = false; }

        void Update()
        {
            if (!isPlaying || Time.time < endsAt) return;
            isPlaying = false;
            loopPointReached?.Invoke(this);
        }
    }
}
