using System;
using UnityEngine;

namespace Phonics {
public class AudioMgr : MonoBehaviour
{
	string microphone;
	public AudioSource voice;

    AudioClip _recordVoice;                     // 녹음한 음원

    static public float RECORD_MIN_SECOND = 2.0f; // 녹음 제한시간
    static public float RECORD_MIN_SECOND_IN_Multi = 1.0f;

    public void Create() {
    }

    public void Delete() {
        StopPlayVoice();
        StopRecordVoice();
    }

    // 재생이 끝났는가 확인할 떄
    public bool IsPlayVoice() {
        return voice.isPlaying;
    }

    /// <summary>
    /// speed is the rate of play: 0.8 plays a 2 s clip in 2.5 s.
    /// </summary>
    public void PlayVoice(AudioClip audioClip, float speed) {
        voice.clip = audioClip;
        voice.pitch = speed;
        voice.Play();
    }

    // 강제종료 때사용
    public void StopPlayVoice() {
        voice.Stop();
        voice.clip = null;
    }

    public AudioClip GetRecordAudioClip() {
        return _recordVoice;
    }

    #region Record
    // 녹음하는 함수. 녹음한 음원은 GetRecordAudioClip()으로 가져옴
    public void RecordVoice(int t_recTm = 10) {
        if (Microphone.devices.Length == 0) {
            Debug.Log("사용가능한 마이크가 없습니다.");
            return;
        }

        int minFreq, maxFreq;
        // A null device name means the default microphone; 0 and 0 means it supports any rate, so
        // 44100 Hz is used.
        Microphone.GetDeviceCaps(null, out minFreq, out maxFreq);
        Debug.Log("AudioMgr.RecordVoice.1.  minFreq: " + minFreq + "  maxFreq: " + maxFreq);
        if (minFreq == 0 && maxFreq == 0) {
            minFreq = 44100;
        }

        try {
            // Records once without looping for t_recTm seconds; on exception the clip stays null.
            _recordVoice = Microphone.Start(null, false, t_recTm, minFreq);
            Debug.Log("AudioMgr.RecordVoice.2.  minFreq: " + minFreq + "  maxFreq: " + maxFreq);
        }
        catch (Exception) {
            _recordVoice = null;
        }
    }

    // 녹음을 강제종료 할 때사용
    public void StopRecordVoice() {
        // Also stops any voice playback, not only the microphone.
        StopPlayVoice();
        Microphone.End(null);
    }

    // 녹음한 음원을 null로 만들어준다.
    public void ClearRecordVoice() {
        _recordVoice = null;
    }
    #endregion
}
}
