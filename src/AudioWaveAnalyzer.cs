/*
 * Reduces a whole audio clip to a coarse loudness envelope. It sums absolute sample values into
 * equal buckets, then scales every bucket to 0..1 against the loudest one.
 */
using UnityEngine;

namespace Phonics
{
    public class AudioWaveAnalyzer
    {
        public const int WAVEFORM_UNIT_SIZE = 50;

        public float[] waveForm { get; private set; }

        public AudioWaveAnalyzer(int waveFormUnitSizeScale)
        {
            // Bucket count is 50 times the scale, so a scale of 2 gives 100 buckets.
            this.waveForm = new float[AudioWaveAnalyzer.WAVEFORM_UNIT_SIZE * waveFormUnitSizeScale];
        }

        public void Analyze(AudioClip audioClip)
        {
            var samples = new float[audioClip.channels * audioClip.samples];

            // Channels are interleaved, so a stereo clip of 1000 frames gives 2000 values, which
            // is 40 per bucket over 50 buckets. With fewer values than buckets the size is 0, and
            // each value then closes its own bucket.
            var numSamplesInBuffer = audioClip.samples * audioClip.channels;
            // Integer division, so any samples left over fall into the last bucket.
            var numSamplesInWaveFormBuffer = numSamplesInBuffer / this.waveForm.Length;

            audioClip.GetData(samples, 0);
            System.Array.Clear(this.waveForm, 0, this.waveForm.Length);

            var maxTemp = 0f;

            var j = 0;
            var k = 0;

            for (int i = 0; i < audioClip.channels * audioClip.samples; i++)
            {
                this.waveForm[j] += Mathf.Abs(samples[i]);
                k++;

                // A bucket closes after numSamplesInWaveFormBuffer samples.
                if (k >= numSamplesInWaveFormBuffer && j < this.waveForm.Length - 1)
                {
                    // The maximum is taken only from buckets as they close, so the last bucket is
                    // not part of it; Clamp01 below caps that bucket at 1.
                    if (maxTemp < this.waveForm[j])
                        maxTemp = this.waveForm[j];

                    j++;
                    k = 0;
                }
            }

            for (var i = 0; i < this.waveForm.Length; i++)
                this.waveForm[i] = maxTemp > 0f ? Mathf.Clamp01(waveForm[i] / maxTemp) : 0f;
        }
    }
}
