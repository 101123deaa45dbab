/*
 * Draws the waveforms of several clips as one continuous smoothed curve and records where each
 * clip sits on a shared timeline. BuildAudioInfo clears the previous state, then analyses each
 * clip and appends its waveform samples to the "Voice" curve. ClearAudioInfo hides the chart and
 * resets the timeline, and SetProgress only stretches the progress bar.
 */
using DG.Tweening;
using SRF;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
  public class UIWordBookStaffRecordPlaySoundGraph : MonoBehaviour
  {
    /// <summary>
    /// Time span of one clip within the combined timeline, with the analyzer that holds its
    /// waveform.
    /// </summary>
    public class AudioInfo
    {
      public float startTime;
      public float endTime;
      public AudioWaveAnalyzer analyzer;
    }
    public ChartAndGraph.GraphChart graphChart;
    public RectTransform progress;
    
    public float audioTime { get; private set; }
    public List<AudioInfo> audioInfos { get; private set; } = new List<AudioInfo>();

    public void BuildAudioInfo(List<AudioClip> audioClips, int waveFormUnitSizeScale)
    {
      this.ClearAudioInfo();
      // An empty list leaves the chart hidden after the clear.
      if(audioClips.Count == 0)
      {
        return;
      }
      this.graphChart.gameObject.SetActive(true);
      foreach (var audioClip in audioClips)
      {
        if (audioClip != null)
        {
          AudioWaveAnalyzer analyzer = new AudioWaveAnalyzer(waveFormUnitSizeScale);
          analyzer.Analyze(audioClip);
          // Clips are laid end to end: lengths 2 s, null and 3 s give spans 0–2 and 2–5 and an
          // audioTime of 5, with a null entry kept in the middle so indices still match the input.
          this.audioInfos.Add(new AudioInfo() { startTime = this.audioTime, endTime = this.audioTime + audioClip.length, analyzer = analyzer });
          this.audioTime += audioClip.length;
        }
        else
        {
          this.audioInfos.Add(null);
        }
      }
      this.graphChart.DataSource.StartBatch();
      this.graphChart.DataSource.ClearAndMakeBezierCurve("Voice");
      var index = 0;
      foreach (var audioInfo in audioInfos)
      {
        if (audioInfo != null)
        {
          foreach (var waveFrom in audioInfo.analyzer.waveForm)
          {
            // The first point of the whole curve must go through SetCurveInitialPoint; every later
            // point is appended with an x equal to its running index.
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
        }
        else
        {
          // A null clip is drawn as WAVEFORM_UNIT_SIZE times the scale flat points.
          for (int i = 0; i < AudioWaveAnalyzer.WAVEFORM_UNIT_SIZE * waveFormUnitSizeScale; ++i)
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
      }
      this.graphChart.DataSource.MakeCurveCategorySmooth("Voice", 0.25f);
      this.graphChart.DataSource.EndBatch();
    }

    public void ClearAudioInfo()
    {
      this.graphChart.DataSource.ClearAndMakeBezierCurve("Voice");
      this.graphChart.gameObject.SetActive(false);
      this.audioInfos.Clear();
      this.audioTime = 0;
    }

    public void SetProgress(float progress)
    {
      progress = Mathf.Clamp01(progress);
      // Only the x scale changes, so 0.4 makes the bar 40% of its full width.
      this.progress.localScale = new Vector3(progress, 1f, 1f);
    }
  }
}
