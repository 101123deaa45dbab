/*
 * Runs the word book's top bar: a rich-text title, three speech-speed buttons, a star counter and
 * a cycling speech-speed timer. The exit, curriculum and menu buttons forward a Click through
 * onClick. The speed buttons go through SetSpeechSpeed, which also raises the matching speed
 * Click. SetStarCount either updates the counter at once or waits for the star animation, spawning
 * a celebration effect when the new count is a multiple of 500. PlaySpeechSpeedTimer starts a
 * cycle that Update advances one timer object per tick, ticking faster at higher speech speeds and
 * reporting START, TICK and STOP through onSpeechSpeedTimer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics {
  public class UIWordBookTopMenu : UIBase {
    public enum SpeechSpeedType {
      _0_8,
      _1_0,
      _1_2,
    }

    public enum Click {
      EXIT,
      CURRICULUM,
      MENU,
      SPEECH_SPEED_0_8,
      SPEECH_SPEED_1_0,
      SPEECH_SPEED_1_2,
    }

    public Text unitTitleAndCCDiplayName;
    public GameObject speechSpeed_0_8_Selected;
    public GameObject speechSpeed_1_0_Selected;
    public GameObject speechSpeed_1_2_Selected;
    public GameObject speechSpeedTimerActive;
    public GameObject speechSpeedTimerDeactive;
    public List<GameObject> speechSpeedTimers;
    public GameObject starParent;
    public ParticleSystem starCelebrate;
    public Text starCount;
    public Animation starDirection;

    private bool _isEnableSpeechSpeed = true;
    /// <summary>
    /// Starts at 1.0, but the selection objects only reflect it after the first SetSpeechSpeed
    /// call.
    /// </summary>
    private SpeechSpeedType _speechSpeedType = SpeechSpeedType._1_0;
    private bool _isPlaySpeechSpeedTimer;
    /// <summary>
    /// Counts down from 1 in speed-scaled seconds; each time it reaches 0 the next timer object is
    /// shown.
    /// </summary>
    private float _speechSpeedTimerChangeTime;
    /// <summary>
    /// The entry of speechSpeedTimers that is shown; it wraps back to 0 after the last entry.
    /// </summary>
    private int _speechSpeedTimerIndex;

    public Action<Click> onClick { get; set; }
    public enum SpeechSpeedTimerStatus { START, TICK, STOP }
    public Action<SpeechSpeedTimerStatus> onSpeechSpeedTimer { get; set; }

    public void SetUnitTitleAndCCDisplayName(string unitTitle, string ccDisplayName) {
      unitTitleAndCCDiplayName.text = "<color=#58729D>" + unitTitle + " | </color> <color=#FF0000>" + ccDisplayName + "</color>";

      if (unitTitleAndCCDiplayName.preferredWidth < 400f) {
        unitTitleAndCCDiplayName.transform.localScale = Vector3.one;
      } else {
        unitTitleAndCCDiplayName.transform.localScale = Vector3.one;
      }
      // Scales the title to a 400-unit width based on its preferred width, e.g. a preferred width
      // of 800 gives scale 0.5.
      unitTitleAndCCDiplayName.transform.localScale *= 400f / unitTitleAndCCDiplayName.preferredWidth;
    }

    public void SetEnableSetSpeechSpeed(bool isEnable) {
      _isEnableSpeechSpeed = isEnable;
    }

    public SpeechSpeedType GetSpeechSpeed() {
      return _speechSpeedType;
    }

    public void SetSpeechSpeed(SpeechSpeedType speechSpeedType) {
      // While disabled, button clicks and direct calls change nothing and raise no event.
      if (!_isEnableSpeechSpeed) {
        return;
      }

      _speechSpeedType = speechSpeedType;

      // Exactly one selection object is left active, and onClick reports the speed even when the
      // call did not come from a button.
      switch(speechSpeedType) {
      case SpeechSpeedType._0_8:
        speechSpeed_0_8_Selected.SetActive(true);
        speechSpeed_1_0_Selected.SetActive(false);
        speechSpeed_1_2_Selected.SetActive(false);
        onClick?.Invoke(Click.SPEECH_SPEED_0_8);
        break;
      case SpeechSpeedType._1_0:
        speechSpeed_0_8_Selected.SetActive(false);
        speechSpeed_1_0_Selected.SetActive(true);
        speechSpeed_1_2_Selected.SetActive(false);
        onClick?.Invoke(Click.SPEECH_SPEED_1_0);
        break;
      case SpeechSpeedType._1_2:
        speechSpeed_0_8_Selected.SetActive(false);
        speechSpeed_1_0_Selected.SetActive(false);
        speechSpeed_1_2_Selected.SetActive(true);
        onClick?.Invoke(Click.SPEECH_SPEED_1_2);
        break;
      }
    }

    public void SetStarCount(int count, bool isImmediately = true, Action onFinished = null) {
      if (isImmediately) {
        // The immediate path sets the text and invokes onFinished synchronously.
        starCount.text = string.Format("{0}", count);
        onFinished?.Invoke();
      } else {
        // The callback runs only after the star animation ends; it plays the sound and then shows
        // the count.
        StartCoroutine(CorStarDirection(count, onFinished, (_count, _onFinished) => {
          AudioController.Play("star_rate");
          
          starCount.text = string.Format("{0}", _count);
          // E.g. 500 or 1000 spawn the particle effect at starParent's position under its root
          // transform; 0 also qualifies, since 0 % 500 is 0.
          if (_count % 500 == 0) {
            Transform transform = starParent.transform;
            Instantiate(starCelebrate, transform.position, transform.rotation, transform.root);
          }

          _onFinished?.Invoke();
        }));
      }
    }

    public void PlaySpeechSpeedTimer() {
      _isPlaySpeechSpeedTimer = true;
      // Each call resets the countdown and the index, so a running cycle starts over from the
      // first timer.
      _speechSpeedTimerChangeTime = 1f;

      speechSpeedTimerActive.SetActive(true);
      speechSpeedTimerDeactive.SetActive(false);

      // Needs at least one timer object, since index 0 is shown right after every active one is
      // hidden.
      foreach (GameObject obj in speechSpeedTimers.FindAll(_x => _x.activeSelf)) {
        obj.SetActive(false);
      }
      _speechSpeedTimerIndex = 0;
      speechSpeedTimers[_speechSpeedTimerIndex].SetActive(true);

      onSpeechSpeedTimer?.Invoke(SpeechSpeedTimerStatus.START);
    }

    public void StopSpeechSpeedTimer() {
      if (_isPlaySpeechSpeedTimer) {
        // Only a running timer reports STOP, so extra calls raise no repeated event.
        onSpeechSpeedTimer?.Invoke(SpeechSpeedTimerStatus.STOP);

        speechSpeedTimerDeactive.SetActive(true);
        speechSpeedTimerActive.SetActive(false);

        _isPlaySpeechSpeedTimer = false;
      }
    }

    public void OnExitBtnClick() {
      onClick?.Invoke(Click.EXIT);
    }

    public void OnCurriculumBtnClick() {
      onClick?.Invoke(Click.CURRICULUM);
    }

    public void OnSpeechSpeed_0_8_BtnClick() {
      SetSpeechSpeed(SpeechSpeedType._0_8);
    }

    public void OnSpeechSpeed_1_0_BtnClick() {
      SetSpeechSpeed(SpeechSpeedType._1_0);
    }

    public void OnSpeechSpeed_1_2_BtnClick() {
      SetSpeechSpeed(SpeechSpeedType._1_2);
    }

    public void OnMenuBtnClick() {
      onClick?.Invoke(Click.MENU);
    }

    private IEnumerator CorStarDirection(int count, Action onFinshed, Action<int, Action> onResult) {
      starDirection.gameObject.SetActive(true);
      starDirection.Play();

      // Waits one frame at a time until the Animation component reports that it has stopped
      // playing.
      while (starDirection.isPlaying) {
        yield return null;
      }

      starDirection.Stop();
      starDirection.gameObject.SetActive(false);

      // onFinished is passed through, so the result callback, not the coroutine, decides when to
      // call it.
      onResult?.Invoke(count, onFinshed);
    }

    private void Update() {
      // Runs only while IsShow() is true and the timer is playing; frames that fail either check
      // do not advance it.
      if (IsShow() && _isPlaySpeechSpeedTimer) {
        float speechSpeed = 1f;
        switch (_speechSpeedType) {
        case SpeechSpeedType._0_8:
          speechSpeed = 0.8f;
          break;
        case SpeechSpeedType._1_0:
          speechSpeed = 1.0f;
          break;
        case SpeechSpeedType._1_2:
          speechSpeed = 1.2f;
          break;
        }

        // At speed 1.2 a tick comes about every 0.83 seconds, and at 0.8 every 1.25 seconds.
        _speechSpeedTimerChangeTime -= Time.deltaTime * speechSpeed;

        if (_speechSpeedTimerChangeTime <= 0f) {
          // Reset to 1 rather than having 1 added, so any overshoot below 0 is not carried into
          // the next tick.
          _speechSpeedTimerChangeTime = 1f;

          foreach (GameObject obj in speechSpeedTimers.FindAll(_x => _x.activeSelf)) {
            obj.SetActive(false);
          }
          ++_speechSpeedTimerIndex;
          // E.g. with 4 timer objects the index runs 0, 1, 2, 3, 0.
          _speechSpeedTimerIndex %= speechSpeedTimers.Count;
          speechSpeedTimers[_speechSpeedTimerIndex].SetActive(true);

          onSpeechSpeedTimer?.Invoke(SpeechSpeedTimerStatus.TICK);
        }
      }
    }
  }
}
