// Stand-in for the Recognissimo speech recognition plug-in (namespace Recognissimo): a recognizer that hears
// samples. It resamples them to 16 kHz mono, writes a 16-bit WAV to a temp file and runs Debian's
// `pocketsphinx_continuous -infile FILE` (packages pocketsphinx, pocketsphinx-en-us). With a vocabulary the
// search is restricted to those words (a JSGF grammar: any sequence of them).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Recognissimo
{
    public class SpeechRecognizer
    {
        const int SampleRate = 16000;

        // The words the speaker is expected to say; empty for the model's whole language model. Entries that are
        // not plain words ("a(2)", "-at") are left out of the grammar.
        public List<string> vocabulary = new List<string>();

        // The words heard in the samples (interleaved channels at the given rate), lower case; "" for none.
        public string Recognize(float[] samples, int channels, int frequency)
        {
            var wavPath = Path.Combine(Path.GetTempPath(), "recognissimo-" + Guid.NewGuid().ToString("N") + ".wav");
            var grammarPath = Path.ChangeExtension(wavPath, ".jsgf");
            try
            {
                File.WriteAllBytes(wavPath, Wav16(Resample(samples, channels, frequency)));

                var psi = new ProcessStartInfo("pocketsphinx_continuous")
                {
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    UseShellExecute = false,
                };
                psi.ArgumentList.Add("-infile");
                psi.ArgumentList.Add(wavPath);
                var words = vocabulary.Select(w => w.Trim().ToLowerInvariant()).Where(w => Regex.IsMatch(w, "^[a-z']+$")).Distinct().ToList();
                if (words.Count > 0)
                {
                    File.WriteAllText(grammarPath, "#JSGF V1.0;\ngrammar words;\npublic <words> = ( " + string.Join(" | ", words) + " )*;\n");
                    psi.ArgumentList.Add("-jsgf");
                    psi.ArgumentList.Add(grammarPath);
                }

                using (var process = Process.Start(psi))
                {
                    var error = process.StandardError.ReadToEndAsync();
                    var output = process.StandardOutput.ReadToEnd();
                    process.WaitForExit();
                    if (process.ExitCode != 0)
                    {
                        var errors = error.Result.Split('\n').Where(l => l.StartsWith("ERROR")).ToArray();
                        throw new InvalidOperationException("pocketsphinx_continuous exited with " + process.ExitCode + ": " + string.Join(" ", errors));
                    }
                    return string.Join(" ", output.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)).ToLowerInvariant();
                }
            }
            finally
            {
                File.Delete(wavPath);
                File.Delete(grammarPath);
            }
        }

        // Mono (the channels' mean) at 16 kHz, by linear interpolation.
        static float[] Resample(float[] samples, int channels, int frequency)
        {
            var frames = samples.Length / channels;
            var mono = new float[frames];
            for (int f = 0; f < frames; f++)
            {
                float sum = 0;
                for (int c = 0; c < channels; c++) sum += samples[f * channels + c];
                mono[f] = sum / channels;
            }
            if (frequency == SampleRate || frames == 0) return mono;

            var result = new float[(int)((long)frames * SampleRate / frequency)];
            for (int i = 0; i < result.Length; i++)
            {
                var pos = (double)i * frequency / SampleRate;
                var j = (int)pos;
                var next = Math.Min(j + 1, frames - 1);
                result[i] = (float)(mono[j] + (mono[next] - mono[j]) * (pos - j));
            }
            return result;
        }

        static byte[] Wav16(float[] mono)
        {
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                writer.Write(Encoding.ASCII.GetBytes("RIFF"));
                writer.Write(36 + mono.Length * 2);
                writer.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
                writer.Write(16);
                writer.Write((short)1);
                writer.Write((short)1);
                writer.Write(SampleRate);
                writer.Write(SampleRate * 2);
                writer.Write((short)2);
                writer.Write((short)16);
                writer.Write(Encoding.ASCII.GetBytes("data"));
                writer.Write(mono.Length * 2);
                foreach (var sample in mono) writer.Write((short)(Math.Clamp(sample, -1f, 1f) * short.MaxValue));
                writer.Flush();
                return stream.ToArray();
            }
        }
    }
}
