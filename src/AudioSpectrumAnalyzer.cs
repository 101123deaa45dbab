/*
 * Holds a reusable 512-entry buffer that Analyze fills with the spectrum of an audio source;
 * callers read samples after each call.
 */
using UnityEngine;

namespace Phonics
{
    public class AudioSpectrumAnalyzer
    {
        public const int SAMPLE_COUNT = 512;

        public float[] samples { get; private set; }

        public AudioSpectrumAnalyzer()
        {
            this.samples = new float[SAMPLE_COUNT];
        }

        public void Analyze(AudioSource audioSource)
        {
            // With a null source the buffer keeps its previous spectrum.
            if (audioSource == null)
                return;

            audioSource.GetSpectrumData(this.samples, 0, FFTWindow.BlackmanHarris);
        }
    }
}
