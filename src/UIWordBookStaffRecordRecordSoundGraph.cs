/*
 * Shows a recording both as a waveform curve padded to a fixed total length and as live spectrum
 * bars. The wave part is built once from a clip with BuildWaveAudioInfo. The spectrum part must be
 * set up with BuildSpectrumAnalyzer before RefreshSpectrumAnalyzer does anything, and each Build
 * call first clears its own previous state.
 */
using DG.Tweening;
using SRF;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
  public class UIWordBookStaffRecordRecordSoundGraph : MonoBehaviour
  {
    public ChartAndGraph.GraphChart graphChart;
    public RectTransform progress;
    public GameObject spectrumBarRoot;
    public List<Image> spectrumBars;
    public float maxSpectrumScale = 1;
    public float spectrumScale = 1;

    public float audioTime { get; private set; }
    public AudioWaveAnalyzer waveAnalyzer { get; private set; }
    public AudioSpectrumAnalyzer spectrumAnalyzer { get; private set; }

    public void BuildWaveAudioInfo(AudioClip audioClip, int curWaveFormUnitCount, int totalWaveFormUnitCount)
    {
      this.ClearWaveAudioInfo();
      // A null clip leaves the chart hidden with audioTime at 0.
      if (audioClip == null)
      {
        return;
      }
      this.graphChart.gameObject.SetActive(true);
      this.audioTime = audioClip.length;
      // The analyzer is sized with the current unit count, while the padding below uses the total.
      this.waveAnalyzer = new AudioWaveAnalyzer(curWaveFormUnitCount);
      this.waveAnalyzer.Analyze(audioClip);
      this.graphChart.DataSource.StartBatch();
      this.graphChart.DataSource.ClearAndMakeBezierCurve("Voice");
      if (waveAnalyzer.waveForm != null)
      {
        int index = 0;
        foreach (var waveFrom in waveAnalyzer.waveForm)
        {
          if(index == 0)
          {
            this.graphChart.DataSource.SetCurveInitialPoint("Voice", index, waveFrom);
          }
          else
          {
            this.graphChart.DataSource.AddLinearCurveToCategory("Voice", new ChartAndGraph.DoubleVector2(index, waveFrom));
          }
          ++index;
        }
        // Flat points fill the units not yet covered. With a total of 5 and a current count of 3,
        // 2 × WAVEFORM_UNIT_SIZE zero points follow the waveform, so the curve spans all 5 units;
        // once the current count reaches the total, no padding is added.
        for (int i = 0; i < AudioWaveAnalyzer.WAVEFORM_UNIT_SIZE * (totalWaveFormUnitCount - curWaveFormUnitCount); ++i)
        {
          if(index == 0)
          {
            this.graphChart.DataSource.SetCurveInitialPoint("Voice", index, 0);
          }
          else
          {
            this.graphChart.DataSource.AddLinearCurveToCategory("Voice", new ChartAndGraph.DoubleVector2(index, 0));
          }
          ++index;
        }
      }
      this.graphChart.DataSource.MakeCurveCategorySmooth("Voice", 0.25f);
      this.graphChart.DataSource.EndBatch();
    }

    public void ClearWaveAudioInfo()
    {
      this.graphChart.DataSource.ClearAndMakeBezierCurve("Voice");
      this.graphChart.gameObject.SetActive(false);
      this.waveAnalyzer = null;
      this.audioTime = 0;
    }

    public void BuildSpectrumAnalyzer()
    {
      this.ClearSpectrumAudioInfo();
      this.spectrumBarRoot.SetActive(true);
      this.spectrumAnalyzer = new AudioSpectrumAnalyzer();
    }

    public void RefreshSpectrumAnalyzer(AudioSource audioSource)
    {
      // Nothing happens unless the bars are shown, an analyzer exists and a source is given.
      if (this.spectrumBarRoot.activeSelf && this.spectrumAnalyzer != null && audioSource != null)
      {
        this.spectrumAnalyzer.Analyze(audioSource);
        for (int i = 0; i < spectrumAnalyzer.samples.Length; ++i)
        {
          // Samples beyond the number of bars are skipped, and bars beyond the samples keep their
          // old scale.
          if(i < spectrumBars.Count)
          {
            // Each bar's height is the sample times spectrumScale, clamped to 0..maxSpectrumScale;
            // for example, 0.3 × 5 = 1.5 becomes 1 when the maximum is 1.
            var spectrumSample = Mathf.Clamp(spectrumAnalyzer.samples[i] * this.spectrumScale, 0, this.maxSpectrumScale);
            this.spectrumBars[i].transform.localScale = new Vector3(1, spectrumSample, 1);
          }
        }
      }
    }

    public void ClearSpectrumAudioInfo()
    {
      this.spectrumBarRoot.SetActive(false);
      this.spectrumAnalyzer = null;
    }

    public void SetProgress(float progress)
    {
      progress = Mathf.Clamp01(progress);
      this.progress.localScale = new Vector3(progress, 1f, 1f);
    }
  }
}
