/*
 * Runs one vowel-play page of the word book as a Unity coroutine. It loads the page's image and
 * voice assets, reveals the page with counted animations, then loops, waiting for the learner to
 * press play sound or tap a vowel letter. Play sweeps the right-hand letter through every vowel
 * while the "sum" clip plays, then adds a repeat and a star, saves both and plays the ment list
 * for the new count; a letter tap flies that letter to the target, voices it and flies it back,
 * earning nothing. UI callbacks write the shared locals dirCount, status and showType, which the
 * coroutine polls each frame. On exit it unbinds handlers, fades out, hides the UI, unloads assets
 * and reports status.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Phonics
{
    public sealed partial class SceneWordBook : SceneBase
    {
        /// <summary>
        /// Reports exactly once through onResult: right after a failed load, or after full cleanup.
        /// parameter and scoreInfo are dereferenced without checks, so both must be non-null.
        /// </summary>
        private IEnumerator Sequence_MainWordVowelPlayView(DataMgr.MainWord_VowelPlayViewParameter parameter, string scoreKey, DataMgr.ScoreInfo scoreInfo, Action<SceneBase.Status> onResult)
    {
      Debug.Log("SceneWordBook.Sequence_MainWordVowelPlayView.0  parameter: " + (parameter?.ToString()) + "  GetRepeatCount: " + scoreInfo.GetRepeatCount().ToString());
      MentResData mentRes = (App.Inst.tableMgr.Find<MentResDataTable>().Find());
      // Counts pending animations and callbacks: each start adds one, each completion callback
      // removes one, and the coroutine yields until it is zero again. A completion callback that
      // never fires stalls the page at that wait.
      int dirCount = 0;
      // RUN keeps the main loop alive; any handler that sets a FINISH value ends the page at the
      // next check of the loop condition.
      SceneBase.Status status = SceneBase.Status.RUN;
      // Also acts as an idle flag: while it is INVALID no sequence is running, and the top menu's
      // MENU button only opens the main menu then.
      SceneWordBook.ShowType showType = SceneWordBook.ShowType.INVALID;
      // status briefly carries the load result: success becomes FINISH_GO_TO_NEXT, failure
      // FINISH_GO_TO_TITLE.
      yield return this.StartCoroutine(parameter.Load(SceneBase._imageAB, SceneBase._voiceAB, _isSuccess => status = _isSuccess ? SceneBase.Status.FINISH_GO_TO_NEXT : SceneBase.Status.FINISH_GO_TO_TITLE));
      if (status != SceneBase.Status.FINISH_GO_TO_NEXT)
      {
        // On a failed load the caller gets FINISH_GO_TO_TITLE straight away; no UI is shown and
        // Unload is not called.
        onResult?.Invoke(status);
      }
      else
      {
        // FINISH_GO_TO_NEXT was only the load-success marker, so the page restarts in RUN.
        status = SceneBase.Status.RUN;
        App.Inst.uiCommonMgr.menuMain.Hide();
        App.Inst.uiCommonMgr.menuAbout.Hide();
        App.Inst.uiCommonMgr.menuVolume.Hide();
        App.Inst.uiCommonMgr.menuMessage.Hide();
        App.Inst.uiCommonMgr.menuMessageDetail.Hide();
        App.Inst.uiCommonMgr.messageBox.Hide();
        this.uiMgr.bg.Show();
        this.uiMgr.msgBox.Show(UIWordBookMsgBox.Mode.LISTEN_AND_SAY, UIWordBookMsgBox.Grade.INVALID);
        this.uiMgr.zalreRio.Show();
        this.uiMgr.topMenu.Show();
        this.uiMgr.progress.Show();
        this.uiMgr.playSound.Show();
        this.uiMgr.recordSound.Hide();
        this.uiMgr.next.Hide();
        // The increment comes before Show, so the count is already non-zero even if the callback
        // fires at once.
        ++dirCount;
        // The callback releases the panel's unit and adds one per child animation within the same
        // synchronous call, so the wait below never sees a false zero. With five vowel letters the
        // count goes 1, 0, 1, 2, then 7, and drops back as each child finishes.
        this.uiMgr.vowelPlay.Show(() =>
        {
          --dirCount;
          this.uiMgr.vowelPlay.effects.Hide();
          ++dirCount;
          this.uiMgr.vowelPlay.alphabetLeft.Show(() => --dirCount);
          ++dirCount;
          this.uiMgr.vowelPlay.alphabetRight.Hide(() => --dirCount);
          foreach (UIWordBookVowelPlayVowelAlphabet alphabet in this.uiMgr.vowelPlay.alphabets)
          {
            ++dirCount;
            alphabet.Show(() => --dirCount);
          }
        });
        // Waits for the panel, both side letters and every vowel letter to finish.
        while (dirCount != 0)
          yield return null;
        this.uiMgr.topMenu.SetUnitTitleAndCCDisplayName(parameter.unitResData.GetTitle(), parameter.wordCCResData.GetWordDisplayName());
        this.uiMgr.topMenu.SetStarCount(App.Inst.dataMgr.starCount, true, null);
        this.uiMgr.topMenu.SetEnableSetSpeechSpeed(true);
        // The speed label and _speechSpeed are both reset to 1.0, so the display matches the rate
        // used for playback.
        this.uiMgr.topMenu.SetSpeechSpeed(UIWordBookTopMenu.SpeechSpeedType._1_0);
        this._speechSpeed = 1f;
        this.uiMgr.progress.SetMode(UIWordBookProgress.Mode.THREE);
        // Shows stars already earned, so a page opened again resumes with its stored repeat count.
        this.uiMgr.progress.SetStarCount(scoreInfo.GetRepeatCount());
        this.uiMgr.playSound.playSoundBtn.isOn = false;
        this.uiMgr.recordSound.recordSoundBtn.isOn = false;
        // Takes the first entry of GetVowelSoundA(), which must hold at least one entry.
        this.uiMgr.vowelPlay.alphabetLeft.SetAlphabet(parameter.mainWordRes.GetVowelSoundA()[0]);
        ++dirCount;
        // Handlers are bound only after this fade finishes, so no input is handled while the page
        // is still appearing.
        App.Inst.uiCommonMgr.fader.Hide(() => --dirCount);
        while (dirCount != 0)
          yield return null;
        // Main-menu buttons only open submenus or a confirmation box; the actual log-out or quit
        // is decided in messageBox.onClick by the message ID.
        App.Inst.uiCommonMgr.menuMain.onClick = _click =>
        {
          AudioController.Play("acti_click");
          switch (_click)
          {
            case UIMenuMain.Click.ABOUT:
              App.Inst.uiCommonMgr.menuAbout.Show(() => { });
              break;
            case UIMenuMain.Click.VOLUME:
              App.Inst.uiCommonMgr.menuVolume.Show(() => { });
              break;
            case UIMenuMain.Click.MESSAGE:
              App.Inst.uiCommonMgr.menuMessage.Show(() => { });
              break;
            case UIMenuMain.Click.LOG_OUT:
              AudioController.Play("haksubeul");
              // "LOG_OUT" is the ID handed back to messageBox.onClick, where it selects what YES
              // does.
              App.Inst.uiCommonMgr.messageBox.SetMessage("LOG_OUT", "지금 로그아웃을 하시면\n다시 시작하셔야 합니다.", "로그아웃 하시겠습니까?");
              App.Inst.uiCommonMgr.messageBox.Show(() => { });
              break;
            case UIMenuMain.Click.QUIT:
              App.Inst.uiCommonMgr.messageBox.SetMessage("QUIT", "지금 종료하시면\n다시 시작하셔야 합니다.", "종료하시겠습니까?");
              App.Inst.uiCommonMgr.messageBox.Show(() => { });
              break;
            case UIMenuMain.Click.CLOSE:
              App.Inst.uiCommonMgr.menuMain.Hide(() => { });
              break;
          }
        };
        App.Inst.uiCommonMgr.menuAbout.onClick = _click =>
        {
          AudioController.Play("acti_click");
          switch (_click)
          {
            case UIMenuAbout.Click.BACK:
              App.Inst.uiCommonMgr.menuAbout.Hide(() => { });
              break;
            case UIMenuAbout.Click.CLOSE:
              // CLOSE hides both the submenu and the main menu to return straight to the page,
              // while BACK hides only the submenu.
              App.Inst.uiCommonMgr.menuMain.Hide(() => { });
              App.Inst.uiCommonMgr.menuAbout.Hide(() => { });
              break;
          }
        };
        App.Inst.uiCommonMgr.menuVolume.onClick = _click =>
        {
          AudioController.Play("acti_click");
          switch (_click)
          {
            case UIMenuVolume.Click.BACK:
              App.Inst.uiCommonMgr.menuVolume.Hide(() => { });
              break;
            case UIMenuVolume.Click.CLOSE:
              App.Inst.uiCommonMgr.menuMain.Hide(() => { });
              App.Inst.uiCommonMgr.menuVolume.Hide(() => { });
              break;
          }
        };
        // Volume changes are not handled on this page; the empty handler replaces whatever was
        // bound before.
        App.Inst.uiCommonMgr.menuVolume.onVolume = _volume => { };
        App.Inst.uiCommonMgr.menuMessage.onClick = (_click, _item) =>
        {
          AudioController.Play("acti_click");
          switch (_click)
          {
            case UIMenuMessage.Click.BACK:
              App.Inst.uiCommonMgr.menuMessage.Hide(() => { });
              break;
            case UIMenuMessage.Click.CLOSE:
              App.Inst.uiCommonMgr.menuMain.Hide(() => { });
              App.Inst.uiCommonMgr.menuMessage.Hide(() => { });
              break;
            case UIMenuMessage.Click.DETAIL:
              // DETAIL fills the detail panel from the clicked item's date, title and detail.
              App.Inst.uiCommonMgr.menuMessageDetail.SetMessage(_item.date, _item.title, _item.detail);
              App.Inst.uiCommonMgr.menuMessageDetail.Show(() => { });
              break;
          }
        };
        App.Inst.uiCommonMgr.menuMessageDetail.onClick = _click =>
        {
          AudioController.Play("acti_click");
          switch (_click)
          {
            case UIMenuMessageDetail.Click.BACK:
              App.Inst.uiCommonMgr.menuMessageDetail.Hide(() => { });
              break;
            case UIMenuMessageDetail.Click.CLOSE:
              App.Inst.uiCommonMgr.menuMain.Hide(() => { });
              // CLOSE from the detail view closes all three menu levels at once.
              App.Inst.uiCommonMgr.menuMessage.Hide(() => { });
              App.Inst.uiCommonMgr.menuMessageDetail.Hide(() => { });
              break;
          }
        };
        // YES with LOG_OUT ends the page toward the title, with QUIT quits the app, and with any
        // other ID just closes the box and main menu.
        App.Inst.uiCommonMgr.messageBox.onClick = (_msgClick, _id) =>
        {
          AudioController.Play("acti_click");
          switch (_msgClick)
          {
            case UIMessageBox.Click.YES:
              if (!string.IsNullOrEmpty(_id) && _id.Equals("LOG_OUT"))
              {
                App.Inst.uiCommonMgr.menuMain.Hide(() => { });
                // status changes only in the hide callback, so the fade-out starts after the box
                // has finished closing.
                App.Inst.uiCommonMgr.messageBox.Hide(() => status = SceneBase.Status.FINISH_GO_TO_TITLE);
                break;
              }
              if (!string.IsNullOrEmpty(_id) && _id.Equals("QUIT"))
              {
                App.Inst.Quit();
                break;
              }
              App.Inst.uiCommonMgr.menuMain.Hide(() => { });
              App.Inst.uiCommonMgr.messageBox.Hide(() => { });
              break;
            case UIMessageBox.Click.NO:
              App.Inst.uiCommonMgr.messageBox.Hide(() => { });
              break;
          }
        };
        this.uiMgr.topMenu.onClick = _click =>
        {
          AudioController.Play("acti_click");
          switch (_click)
          {
            // EXIT and CURRICULUM are ignored while the record button is on; this method sets it
            // off at start and never turns it on.
            case UIWordBookTopMenu.Click.EXIT:
              if (!this.uiMgr.recordSound.recordSoundBtn.isOn)
              {
                // During a running sequence this is seen only after the sequence, and after a play
                // sweep's scoring and saving, finish.
                status = SceneBase.Status.FINISH_GO_TO_LOBBY;
                break;
              }
              break;
            case UIWordBookTopMenu.Click.CURRICULUM:
              if (!this.uiMgr.recordSound.recordSoundBtn.isOn)
              {
                status = SceneBase.Status.FINISH_GO_TO_LOBBY_CURRICULUM;
                break;
              }
              break;
            case UIWordBookTopMenu.Click.MENU:
              // Only while idle; during a sequence the press is consumed without effect.
              if (showType == SceneWordBook.ShowType.INVALID)
              {
                App.Inst.uiCommonMgr.menuMain.Show(() => { });
                break;
              }
              break;
            case UIWordBookTopMenu.Click.SPEECH_SPEED_0_8:
              // Takes effect from the next playback; speed selection is disabled while a sequence
              // runs.
              _speechSpeed = 0.8f;
              break;
            case UIWordBookTopMenu.Click.SPEECH_SPEED_1_0:
              _speechSpeed = 1f;
              break;
            case UIWordBookTopMenu.Click.SPEECH_SPEED_1_2:
              _speechSpeed = 1.2f;
              break;
          }
        };
        // Only TICK has an effect, playing a tick sound.
        this.uiMgr.topMenu.onSpeechSpeedTimer = _speechSpeedTimerStatus =>
        {
          switch (_speechSpeedTimerStatus)
          {
            case UIWordBookTopMenu.SpeechSpeedTimerStatus.START:
            case UIWordBookTopMenu.SpeechSpeedTimerStatus.STOP:
              break;
            case UIWordBookTopMenu.SpeechSpeedTimerStatus.TICK:
              AudioController.Play("time_tictoc");
              break;
          }
        };
        // The play-sound handler is bound per iteration, and only for the idle wait.
        this.uiMgr.playSound.onClick = null;
        this.uiMgr.recordSound.onClick = null;
        // Next is shown only once the repeat count reaches 3; NEXT ends the loop with
        // FINISH_GO_TO_NEXT.
        this.uiMgr.next.onClick = _click =>
        {
          AudioController.Play("acti_click");
          if (_click != UIWordBookNext.Click.NEXT)
            return;
          this.uiMgr.next.nextBtn.isOn = true;
          status = SceneBase.Status.FINISH_GO_TO_NEXT;
        };
        // No completion callback, so the loop starts while the entry ment is still playing.
        this.PlayMents(this.GetMents(parameter, mentRes.mw_vpv_enter_list));
        // Each pass handles one learner action. Once the repeat count reaches its maximum the body
        // is skipped, and the loop only yields frames until a handler such as NEXT or EXIT changes
        // status.
        while (status == SceneBase.Status.RUN)
        {
          if (scoreInfo.GetRepeatCount() < scoreInfo.GetMaxRepeatCount())
          {
            this.uiMgr.progress.SetStarCount(scoreInfo.GetRepeatCount());
            // Reset so the previous action is not replayed.
            showType = SceneWordBook.ShowType.INVALID;
            UIWordBookVowelPlayVowelAlphabet selectedVowelAlphabet = null;
            // These lambdas capture showType and selectedVowelAlphabet, the only channel from taps
            // back to the coroutine.
            this.uiMgr.playSound.onClick = _click =>
            {
              AudioController.Play("next");
              switch (_click)
              {
                case UIWordBookPlaySound.Click.PLAY_SOUND:
                  this.uiMgr.playSound.playSoundBtn.isOn = true;
                  showType = SceneWordBook.ShowType.VOWEL_PLAY;
                  break;
              }
            };
            foreach (UIWordBookVowelPlayVowelAlphabet alphabet in this.uiMgr.vowelPlay.alphabets)
            {
              UIWordBookVowelPlayVowelAlphabet _vowelAlphabet = alphabet;
              // The tapped letter comes from the x argument; if several taps land in one frame,
              // the last one wins.
              _vowelAlphabet.onClick = (_click, x) =>
              {
                AudioController.Play("acti_click");
                if (_click != UIWordBookVowelPlayVowelAlphabet.Click.ALPHABET)
                  return;
                selectedVowelAlphabet = x;
                showType = SceneWordBook.ShowType.VOWEL_ALPHABET;
              };
            }
            // Ends on a play press, a letter tap, or any status change from the menus or top menu.
            while (showType == SceneWordBook.ShowType.INVALID && status == SceneBase.Status.RUN)
              yield return null;
            // Handlers are unbound before the sequence, so taps during an animation are ignored
            // and cannot change showType midway.
            foreach (UIWordBookVowelPlayVowelAlphabet alphabet in this.uiMgr.vowelPlay.alphabets)
              alphabet.onClick = null;
            this.uiMgr.playSound.onClick = null;
            // continue returns to the loop condition, which now fails, so no sequence runs.
            if (status != SceneBase.Status.RUN)
              continue;
            switch (showType)
            {
              case SceneWordBook.ShowType.VOWEL_PLAY:
                ++dirCount;
                // The start ment must finish, and is stopped in its callback, before the sweep
                // begins.
                this.PlayMents(this.GetMents(parameter, mentRes.mw_vpv_play_start_list), () =>
                {
                  this.StopMents();
                  --dirCount;
                });
                while (dirCount != 0)
                  yield return null;
                // The timer starts and speed selection locks for the whole sequence; both are
                // undone after the switch.
                this.uiMgr.topMenu.PlaySpeechSpeedTimer();
                this.uiMgr.topMenu.SetEnableSetSpeechSpeed(false);
                this.uiMgr.vowelPlay.alphabetRight.SetAlphabet(string.Empty);
                this.uiMgr.vowelPlay.alphabetRight.transform.position = this.uiMgr.vowelPlay.anchorTarget.position;
                this.uiMgr.vowelPlay.alphabetRight.transform.localScale = this.uiMgr.vowelPlay.anchorTarget.localScale;
                this.uiMgr.vowelPlay.alphabetRight.Show();
                // Without a "sum" clip the sweep is skipped and the letter hides at once, but the
                // repeat still counts.
                AudioClip audioClip1 = parameter.FindAudioClip("sum");
                if (audioClip1 != null)
                {
                  this.audioMgr.PlayVoice(audioClip1, this._speechSpeed);
                  this.uiMgr.vowelPlay.effects.Show();
                  int alphabetIndex = 0;
                  while (alphabetIndex < this.uiMgr.vowelPlay.alphabets.Count)
                  {
                    UIWordBookVowelPlayVowelAlphabet alphabet = this.uiMgr.vowelPlay.alphabets[alphabetIndex];
                    this.uiMgr.vowelPlay.alphabetRight.SetAlphabet(alphabet.alphabet);
                    // Each vowel stays for one unit of speed-scaled time, so the sweep's length
                    // comes from the letter count, not the clip length. Five letters at speed 1.2
                    // take about 4.2 s and at 0.8 about 6.25 s; the clip is stopped after the last
                    // letter.
                    float maxTime = 1f;
                    float curTime = 0f;
                    while (curTime < maxTime)
                    {
                      // Scaling by _speechSpeed keeps the visuals in step with the voice played at
                      // that speed.
                      curTime += Time.deltaTime * this._speechSpeed;
                      yield return null;
                    }
                    alphabetIndex = alphabetIndex + 1;
                  }
                  this.uiMgr.vowelPlay.effects.Hide();
                  this.audioMgr.StopPlayVoice();
                }
                this.uiMgr.vowelPlay.alphabetRight.Hide();
                break;
              case SceneWordBook.ShowType.VOWEL_ALPHABET:
                // With no selected letter the case does nothing and the pass just resets.
                if (!(selectedVowelAlphabet == null))
                {
                  this.uiMgr.topMenu.PlaySpeechSpeedTimer();
                  this.uiMgr.topMenu.SetEnableSetSpeechSpeed(false);
                  // Each letter needs an anchor whose GameObject name equals its alphabet string;
                  // the fly-out starts from that anchor.
                  RectTransform anchorAlphabet = this.uiMgr.vowelPlay.anchorAlphabets.Find(x => x.gameObject.name.Equals(selectedVowelAlphabet.alphabet));
                  this.uiMgr.vowelPlay.alphabetRight.transform.position = anchorAlphabet.position;
                  this.uiMgr.vowelPlay.alphabetRight.transform.localScale = anchorAlphabet.localScale;
                  this.uiMgr.vowelPlay.alphabetRight.SetAlphabet(selectedVowelAlphabet.alphabet);
                  ++dirCount;
                  this.uiMgr.vowelPlay.alphabetRight.Show(() => --dirCount);
                  while (dirCount != 0)
                    yield return null;
                  // Using <= lets the last frame evaluate the curves at or past 1, and the lines
                  // after the loop snap the letter exactly to the target.
                  float maxTime1 = this.uiMgr.vowelPlay.movingShowTime;
                  float curTime1 = 0.0f;
                  while (curTime1 <= maxTime1)
                  {
                    // Move and scale sample their curves at the same normalized time, so both
                    // finish together. With movingShowTime 0.5 and 0.1 s frames, the curves are
                    // sampled at 0, 0.2, … 1.0.
                    this.uiMgr.vowelPlay.alphabetRight.transform.position = Vector3.Lerp(anchorAlphabet.position, this.uiMgr.vowelPlay.anchorTarget.transform.position, this.uiMgr.vowelPlay.alphabetMoveCurve.Evaluate(curTime1 / maxTime1));
                    this.uiMgr.vowelPlay.alphabetRight.transform.localScale = Vector3.Lerp(anchorAlphabet.localScale, this.uiMgr.vowelPlay.anchorTarget.transform.localScale, this.uiMgr.vowelPlay.alphabetScaleCurve.Evaluate(curTime1 / maxTime1));
                    curTime1 += Time.deltaTime;
                    yield return null;
                  }
                  this.uiMgr.vowelPlay.alphabetRight.transform.position = this.uiMgr.vowelPlay.anchorTarget.transform.position;
                  this.uiMgr.vowelPlay.alphabetRight.transform.localScale = this.uiMgr.vowelPlay.anchorTarget.transform.localScale;
                  // The clip is looked up by the letter string; without one the voice step is
                  // skipped, but the letter still flies back.
                  AudioClip audioClip2 = parameter.FindAudioClip(selectedVowelAlphabet.alphabet);
                  if (audioClip2 != null)
                  {
                    this.audioMgr.PlayVoice(audioClip2, this._speechSpeed);
                    this.uiMgr.vowelPlay.effects.Show();
                    // The wait is speed-scaled, like the sweep: a 2 s clip at speed 0.8 holds for
                    // 2.5 s.
                    float maxVoiceTime = this.audioMgr.voice.clip.length;
                    float curVoiceTime = 0.0f;
                    while (curVoiceTime < maxVoiceTime)
                    {
                      curVoiceTime += Time.deltaTime * this._speechSpeed;
                      yield return null;
                    }
                    this.uiMgr.vowelPlay.effects.Hide();
                    this.audioMgr.StopPlayVoice();
                  }
                  // The return trip uses the same curves with the endpoints swapped, timed by
                  // movingHideTime.
                  float maxTime2 = this.uiMgr.vowelPlay.movingHideTime;
                  float curTime2 = 0.0f;
                  while (curTime2 <= maxTime2)
                  {
                    this.uiMgr.vowelPlay.alphabetRight.transform.position = Vector3.Lerp(this.uiMgr.vowelPlay.anchorTarget.transform.position, anchorAlphabet.position, this.uiMgr.vowelPlay.alphabetMoveCurve.Evaluate(curTime2 / maxTime2));
                    this.uiMgr.vowelPlay.alphabetRight.transform.localScale = Vector3.Lerp(this.uiMgr.vowelPlay.anchorTarget.transform.localScale, anchorAlphabet.localScale, this.uiMgr.vowelPlay.alphabetScaleCurve.Evaluate(curTime2 / maxTime2));
                    curTime2 += Time.deltaTime;
                    yield return null;
                  }
                  // After moving back, the letter is snapped exactly to its own anchor before its
                  // hide animation.
                  this.uiMgr.vowelPlay.alphabetRight.transform.position = anchorAlphabet.position;
                  this.uiMgr.vowelPlay.alphabetRight.transform.localScale = anchorAlphabet.localScale;
                  ++dirCount;
                  // Waiting here means the next idle wait starts with the right letter fully
                  // hidden.
                  this.uiMgr.vowelPlay.alphabetRight.Hide(() => --dirCount);
                  while (dirCount != 0)
                    yield return null;
                  break;
                }
                break;
            }
            // Runs after either sequence, or after none, and re-enables speed choice, stops the
            // timer and resets the play button.
            this.uiMgr.topMenu.SetEnableSetSpeechSpeed(true);
            this.uiMgr.topMenu.StopSpeechSpeedTimer();
            this.uiMgr.playSound.playSoundBtn.isOn = false;
            // Only the play sweep earns a repeat and a star.
            if (showType == SceneWordBook.ShowType.VOWEL_PLAY)
            {
              // The repeat, progress stars and global star count are all updated locally before
              // any save request.
              scoreInfo.SetRepeatCount(scoreInfo.GetRepeatCount() + 1);
              App.Inst.dataMgr.SetScoreInfo(scoreKey, scoreInfo);
              this.uiMgr.progress.SetStarCount(scoreInfo.GetRepeatCount());
              App.Inst.dataMgr.SetStarCount(App.Inst.dataMgr.starCount + 1);
              ++dirCount;
              this.uiMgr.topMenu.SetStarCount(App.Inst.dataMgr.starCount, false, () => --dirCount);
              while (dirCount != 0)
                yield return null;
              bool reqIsSuccess = false;
              ++dirCount;
              // If SaveData fails, the page ends toward the title, and the local values set above
              // stay as they are.
              this.StartCoroutine(this.SaveData(scoreKey, scoreInfo, _isSuccess =>
              {
                --dirCount;
                reqIsSuccess = _isSuccess;
              }));
              while (dirCount != 0)
                yield return null;
              if (reqIsSuccess)
              {
                reqIsSuccess = false;
                ++dirCount;
                // The star count is saved only after the score save has succeeded.
                this.StartCoroutine(this.SaveStarCount(App.Inst.dataMgr.starCount, _isSuccess =>
                {
                  --dirCount;
                  reqIsSuccess = _isSuccess;
                }));
                while (dirCount != 0)
                  yield return null;
                if (reqIsSuccess)
                {
                  // Counts 1 and 2 play their own ment list, 3 also swaps the play button for
                  // Next, and any other count plays nothing.
                  switch (scoreInfo.GetRepeatCount())
                  {
                    case 1:
                      ++dirCount;
                      this.PlayMents(this.GetMents(parameter, mentRes.mw_vpv_1_star_list), () => --dirCount);
                      while (dirCount != 0)
                        yield return null;
                      break;
                    case 2:
                      ++dirCount;
                      this.PlayMents(this.GetMents(parameter, mentRes.mw_vpv_2_star_list), () => --dirCount);
                      while (dirCount != 0)
                        yield return null;
                      break;
                    case 3:
                      // From here the page advances only through NEXT, or leaves through the top
                      // menu.
                      this.uiMgr.playSound.Hide();
                      ++dirCount;
                      this.uiMgr.next.Show(() => --dirCount);
                      while (dirCount != 0)
                        yield return null;
                      // Starts Next in the off state; the NEXT handler turns it on when clicked.
                      this.uiMgr.next.nextBtn.isOn = false;
                      ++dirCount;
                      this.PlayMents(this.GetMents(parameter, mentRes.mw_vpv_3_star_list), () => --dirCount);
                      while (dirCount != 0)
                        yield return null;
                      break;
                  }
                }
                else
                  status = SceneBase.Status.FINISH_GO_TO_TITLE;
              }
              else
                status = SceneBase.Status.FINISH_GO_TO_TITLE;
            }
          }
          // One frame per pass, which also keeps the loop from spinning once the repeat limit
          // skips the body.
          yield return null;
        }
        // Every handler bound on this page is cleared, so menus stop writing into this coroutine's
        // locals after it ends.
        this.StopMents();
        this.uiMgr.next.onClick = null;
        this.uiMgr.recordSound.onClick = null;
        this.uiMgr.playSound.onClick = null;
        this.uiMgr.topMenu.onSpeechSpeedTimer = null;
        this.uiMgr.topMenu.onClick = null;
        App.Inst.uiCommonMgr.messageBox.onClick = null;
        App.Inst.uiCommonMgr.menuMessageDetail.onClick = null;
        App.Inst.uiCommonMgr.menuMessage.onClick = null;
        App.Inst.uiCommonMgr.menuVolume.onVolume = null;
        App.Inst.uiCommonMgr.menuVolume.onClick = null;
        App.Inst.uiCommonMgr.menuAbout.onClick = null;
        App.Inst.uiCommonMgr.menuMain.onClick = null;
        ++dirCount;
        // The fade covers the screen before the UI is hidden, so the hiding is not seen.
        App.Inst.uiCommonMgr.fader.Show(() => --dirCount);
        while (dirCount != 0)
          yield return null;
        this.uiMgr.vowelPlay.effects.Hide();
        this.uiMgr.vowelPlay.alphabetLeft.Hide();
        this.uiMgr.vowelPlay.alphabetRight.Hide();
        foreach (UIWordBookVowelPlayVowelAlphabet alphabet in this.uiMgr.vowelPlay.alphabets)
          alphabet.Hide();
        this.uiMgr.vowelPlay.Hide();
        this.uiMgr.next.Hide();
        this.uiMgr.recordSound.Hide();
        this.uiMgr.playSound.Hide();
        this.uiMgr.progress.Hide();
        this.uiMgr.topMenu.Hide();
        this.uiMgr.zalreRio.Hide();
        this.uiMgr.msgBox.Hide();
        this.uiMgr.bg.Hide();
        App.Inst.uiCommonMgr.messageBox.Hide();
        App.Inst.uiCommonMgr.menuMessageDetail.Hide();
        App.Inst.uiCommonMgr.menuMessage.Hide();
        App.Inst.uiCommonMgr.menuVolume.Hide();
        App.Inst.uiCommonMgr.menuAbout.Hide();
        App.Inst.uiCommonMgr.menuMain.Hide();
        // Assets are unloaded after the UI is hidden, and status is reported last.
        parameter.Unload();
        onResult?.Invoke(status);
      }
    }

        /// <summary>
        /// The action chosen in the current pass; INVALID means none yet.
        /// </summary>
        private enum ShowType
        {
            INVALID,
            VOWEL_PLAY,
            VOWEL_ALPHABET
        }
  }
}
