/*
 * Runs one exercise step of the word book scene as a single coroutine: loads the assets, shows the
 * record-and-compare screen, loops through listen, record, recognize, score and save until the
 * learner leaves, then tears everything down and reports a Status. Every asynchronous UI
 * transition or voice line is tracked by the shared local counter dirCount: it is raised before
 * the call, lowered in the completion callback, and the coroutine polls until it reaches zero
 * before moving on. Button handlers installed on the scene and common menus only set flags or the
 * shared status variable. The main loop polls those values each frame. Status leaves RUN through
 * the next button, the top menu exits, a logout confirmation or a failed save. The handlers are
 * bound after the screen fades in and are all cleared again before the closing fade, so no other
 * scene sees them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using AI;
using Newtonsoft.Json;

namespace Phonics
{
    public sealed partial class SceneWordBook : SceneBase
    {
        /// <summary>
        /// Coroutine driving the staff record view for one sub word. It needs the caller to start
        /// it with StartCoroutine, and it reports the outcome only through onResult at the very
        /// end. scoreInfo is mutated in place (repeat count and accumulated score) and also written
        /// back under scoreKey. Possible results are FINISH_ERROR when loading fails, or
        /// FINISH_GO_TO_NEXT, FINISH_GO_TO_LOBBY, FINISH_GO_TO_LOBBY_CURRICULUM or
        /// FINISH_GO_TO_TITLE after the loop.
        /// </summary>
        IEnumerator Sequence_SubWordStaffRecordView(DataMgr.SubWord_StaffRecordViewParameter parameter, string scoreKey, DataMgr.ScoreInfo scoreInfo, Action<Status> onResult)
        {
            Debug.Log("SceneWordBook.Sequence_SubWordStaffRecordView.0  parameter: " + parameter?.ToString() +
                      "  GetRepeatCount: " + scoreInfo.GetRepeatCount());
            // One table row supplies every voice line list used below (enter, play start, record
            // start, 1/2/3 star).
            var mentRes = App.Inst.tableMgr.Find<MentResDataTable>().Find();
            // Count of pending asynchronous transitions; each wait loop below spins one frame at a
            // time until it drops back to zero, so any increment without a matching callback
            // decrement would stall the coroutine there.
            int dirCount = 0;

            // 0.다음 scene에서 필요한 image ab, voice ab를 로딩한다.
            var loadStatus = Status.RUN;
            // The closure maps the load result onto loadStatus, which stays RUN until the callback
            // fires; the yield makes the coroutine wait for the nested Load coroutine to finish
            // first.
            yield return StartCoroutine(parameter.Load(_imageAB, _voiceAB, _isSuccess =>
            {
                loadStatus = (_isSuccess) ? Status.FINISH_GO_TO_NEXT : Status.FINISH_ERROR;
            }));
            // On a failed load the caller is told immediately and nothing has been shown or hidden
            // yet, so no teardown is needed.
            if (loadStatus != Status.FINISH_GO_TO_NEXT)
            {
                onResult?.Invoke(loadStatus);
                yield break;
            }
            // Shared with the button handlers below; any handler that sets a non-RUN value ends
            // the main loop on its next check.
            var status = Status.RUN;

            // 1.기존에 보여주던 ui를 잠시 숨기거나 종료한다.
            {
                // Common menus and message box may still be open from the previous scene; they are
                // hidden so the new screen starts uncluttered.
                App.Inst.uiCommonMgr.menuMain.Hide();
                App.Inst.uiCommonMgr.menuAbout.Hide();
                App.Inst.uiCommonMgr.menuVolume.Hide();
                App.Inst.uiCommonMgr.menuMessage.Hide();
                App.Inst.uiCommonMgr.menuMessageDetail.Hide();
                App.Inst.uiCommonMgr.messageBox.Hide();
            }

            // 2.ui를 보여준다.
            {
                uiMgr.bg.Show();
                // The message box starts in listen-and-say mode with no grade; it is switched to
                // EVALUATE mode only while a score is shown and then restored.
                uiMgr.msgBox.Show(UIWordBookMsgBox.Mode.LISTEN_AND_SAY, UIWordBookMsgBox.Grade.INVALID);
                uiMgr.zalreRio.Show();
                uiMgr.topMenu.Show();
                uiMgr.progress.Show();
                uiMgr.playSound.Show();
                uiMgr.recordSound.Hide();
                uiMgr.next.Hide();
                // Counter trace: it is 1 while the panel animates in; inside its callback it goes
                // 0 then back to 1 for the graph and to 2 for the staff, so the wait below holds
                // until both child panels have finished too.
                dirCount++;
                uiMgr.staffRecord.Show(() =>
                {
                    dirCount--;
                    dirCount++;
                    uiMgr.staffRecord.graph.Show(() =>
                    {
                        dirCount--;
                    });
                    dirCount++;
                    uiMgr.staffRecord.staff.Show(() =>
                    {
                        dirCount--;
                    });
                });
            }

            // Blocks step 3 until the panel and both children have completed their show
            // animations.
            while (dirCount > 0)
            {
                yield return null;
            }

            // 3.ui를 갱신한다.
                // 3.0.top menu
                uiMgr.topMenu.SetUnitTitleAndCCDisplayName(parameter.unitResData.GetTitle(), parameter.wordCCResData.GetWordDisplayName());
                // Top menu reflects the stored global star total; speech speed is reset to 1.0
                // here and in _speechSpeed so the UI and the value used for playback agree.
                uiMgr.topMenu.SetStarCount(App.Inst.dataMgr.starCount, true);
                uiMgr.topMenu.SetEnableSetSpeechSpeed(true);
                uiMgr.topMenu.SetSpeechSpeed(UIWordBookTopMenu.SpeechSpeedType._1_0);
                _speechSpeed = 1.0f;
                // 3.1.progress
                uiMgr.progress.SetMode(UIWordBookProgress.Mode.THREE);
                // Progress stars mirror how many times this sub word has already been repeated, so
                // a resumed word shows its earlier attempts.
                uiMgr.progress.SetStarCount(scoreInfo.GetRepeatCount());
                // 3.2.play sound, record sound, next btn
                uiMgr.playSound.playSoundBtn.isOn = false;
                uiMgr.recordSound.recordSoundBtn.isOn = false;
                // 3.3.staff record graph
                // 3.3.0.example word
                var audioClip = parameter.FindAudioClip(parameter.subWordRes.GetExampleAudio());
                var exampleWords = parameter.subWordRes.GetExampleWords();
                var examplePitches = parameter.subWordRes.GetExamplePitches();
                string exampleWord = string.Empty;
                // Concatenates the word pieces with no separator, e.g. pieces "ba" and "na" give
                // "bana", which is the string laid out letter by letter in the graph.
                foreach (var curExampleWord in exampleWords)
                {
                    exampleWord += curExampleWord;
                }
                // 3.3.1.example senetence
                var exampleTranslations = parameter.subWordRes.GetExampleTranslations();
                string exampleTranslated = string.Empty;
                foreach (var curExampleTranslated in exampleTranslations)
                {
                    // Translation pieces are joined the same way into one string, placed later as
                    // a single staff entry.
                    exampleTranslated += curExampleTranslated;
                }
                // 3.3.2.play sound
                // 3.3.2.0.graph
                uiMgr.staffRecord.graph.playSoundGraph.BuildAudioInfo(new List<AudioClip> { audioClip }, 1);
                // 3.3.3.word
                // 3.3.3.0.graph
                uiMgr.staffRecord.graph.word.CreateLettersForFullSlot(exampleWord);
                // 3.3.3.1.staff
                var firstLetter = uiMgr.staffRecord.graph.word.GetFirstLetter();
                // When the word produced no letters, the staff rows keep whatever content they had
                // and are not repositioned.
                if (firstLetter != null)
                {
                    uiMgr.staffRecord.staff.translation.DeleteLetters();
                    // Word pieces and their pitches are passed as separate lists, so the staff can
                    // place each piece at its own pitch.
                    uiMgr.staffRecord.staff.word.AddLetters(firstLetter.GetPosition(), exampleWords, examplePitches);
                    uiMgr.staffRecord.staff.translation.AddLetters(firstLetter.GetPosition(), new List<string> { exampleTranslated });
                }
                // 3.4.btn
                uiMgr.staffRecord.graph.playBtn.isOn = false;
                uiMgr.staffRecord.graph.recordBtn.isOn = false;
                // 3.5.progress
                uiMgr.staffRecord.graph.playSoundGraph.SetProgress(0f);
                uiMgr.staffRecord.graph.recordSoundGraph.SetProgress(0f);
                uiMgr.staffRecord.graph.word.SetProgress(0f);
                uiMgr.staffRecord.staff.word.SetProgress(0f);
                uiMgr.staffRecord.staff.translation.SetProgress(0f);
                // 3.6.event
                uiMgr.staffRecord.graph.onClick = _click =>
                {
                    Debug.Log("SceneWordBook.Sequence_SubWordStaffRecordView.1  staffRecordGraph.onClick.0  _click: " + _click.ToString() +
                              "  audioClip: " + audioClip?.ToString());
                    switch (_click)
                    {
                        case UIWordBookStaffRecordGraph.Click.PLAY_SOUND:
                            audioMgr.PlayVoice(audioClip, _speechSpeed);
                            break;

                        case UIWordBookStaffRecordGraph.Click.RECORD_SOUND:
                            var recordAudioClip = audioMgr.GetRecordAudioClip();
                            Debug.Log("SceneWordBook.Sequence_SubWordStaffRecordView.2  _click: " + _click.ToString() + "  recordAudioClip: " + recordAudioClip?.ToString());
                            if (recordAudioClip != null)
                            {
                                // The recording is trimmed before replay, using the same threshold
                                // as the scoring path, so silence at the edges is not played back.
                                recordAudioClip = SaveWav.TrimSilenceNoAbsolute(recordAudioClip, 0.0001f); // trim silence
                                audioMgr.PlayVoice(recordAudioClip, _speechSpeed);
                            }
                            break;
                    }
                };
                // The fade-out is tracked like the other transitions, so the handlers in step 4
                // are bound only once the screen is visible.
                dirCount++;
                App.Inst.uiCommonMgr.fader.Hide(() =>
                {
                    dirCount--;
                });

            while (dirCount > 0)
            {
                yield return null;
            }
            // 4.다른 scene에서 보여주던 ui의 event를 이 scene에서도 사용할 수 있도록 갱신한다.
            {
                // Rebinds the shared common menus to this scene's behavior; each handler replaces
                // whatever an earlier scene installed and is set back to null in step 6.
                App.Inst.uiCommonMgr.menuMain.onClick = _click =>
                {
                    AudioController.Play("acti_click");
                    switch (_click)
                    {
                        case UIMenuMain.Click.ABOUT:
                        {
                            // Sub-menus open on top of the main menu; their BACK closes only
                            // themselves, while CLOSE also hides the main menu.
                            App.Inst.uiCommonMgr.menuAbout.Show(() => { });
                        }
                        break;
                        case UIMenuMain.Click.VOLUME:
                        {
                            App.Inst.uiCommonMgr.menuVolume.Show(() => { });
                        }
                        break;
                        case UIMenuMain.Click.MESSAGE:
                        {
                            App.Inst.uiCommonMgr.menuMessage.Show(() => { });
                        }
                        break;
                        case UIMenuMain.Click.LOG_OUT:
                        {
                            AudioController.Play("haksubeul");
                            // The message box carries the id "LOG_OUT", which the YES handler
                            // below compares against to decide what to do.
                            App.Inst.uiCommonMgr.messageBox.SetMessage("LOG_OUT", "지금 로그아웃을 하시면\n다시 시작하셔야 합니다.", "로그아웃 하시겠습니까?");
                            App.Inst.uiCommonMgr.messageBox.Show(() => { });
                        }
                        break;
                        case UIMenuMain.Click.QUIT:
                        {
                            // Same pattern with id "QUIT"; a YES on this box calls App.Inst.Quit
                            // directly and leaves status unchanged.
                            App.Inst.uiCommonMgr.messageBox.SetMessage("QUIT", "지금 종료하시면\n다시 시작하셔야 합니다.", "종료하시겠습니까?");
                            App.Inst.uiCommonMgr.messageBox.Show(() => { });
                        }
                        break;
                        case UIMenuMain.Click.CLOSE:
                        {
                            App.Inst.uiCommonMgr.menuMain.Hide(() => { });
                        }
                        break;
                    }
                };
                App.Inst.uiCommonMgr.menuAbout.onClick = _click =>
                {
                    AudioController.Play("acti_click");
                    switch (_click)
                    {
                        case UIMenuAbout.Click.BACK:
                        {
                            App.Inst.uiCommonMgr.menuAbout.Hide(() => { });
                        }
                        break;
                        case UIMenuAbout.Click.CLOSE:
                        {
                            App.Inst.uiCommonMgr.menuMain.Hide(() => { });
                            App.Inst.uiCommonMgr.menuAbout.Hide(() => { });
                        }
                        break;
                    }
                };
                App.Inst.uiCommonMgr.menuVolume.onClick = _click =>
                {
                    AudioController.Play("acti_click");
                    switch (_click)
                    {
                        case UIMenuVolume.Click.BACK:
                        {
                            App.Inst.uiCommonMgr.menuVolume.Hide(() => { });
                        }
                        break;
                        case UIMenuVolume.Click.CLOSE:
                        {
                            App.Inst.uiCommonMgr.menuMain.Hide(() => { });
                            App.Inst.uiCommonMgr.menuVolume.Hide(() => { });
                        }
                        break;
                    }
                };
                App.Inst.uiCommonMgr.menuVolume.onVolume = _volume =>
                {
                };
                App.Inst.uiCommonMgr.menuMessage.onClick = (_click, _item) =>
                {
                    AudioController.Play("acti_click");
                    switch (_click)
                    {
                        case UIMenuMessage.Click.BACK:
                        {
                            App.Inst.uiCommonMgr.menuMessage.Hide(() => { });
                        }
                        break;
                        case UIMenuMessage.Click.CLOSE:
                        {
                            App.Inst.uiCommonMgr.menuMain.Hide(() => { });
                            App.Inst.uiCommonMgr.menuMessage.Hide(() => { });
                        }
                        break;
                        case UIMenuMessage.Click.DETAIL:
                        {
                            // The selected item's date, title and detail fill the detail view
                            // before it opens over the message list.
                            App.Inst.uiCommonMgr.menuMessageDetail.SetMessage(_item.date, _item.title, _item.detail);
                            App.Inst.uiCommonMgr.menuMessageDetail.Show(() => { });
                        }
                        break;
                    }
                };
                App.Inst.uiCommonMgr.menuMessageDetail.onClick = _click =>
                {
                    AudioController.Play("acti_click");
                    switch (_click)
                    {
                        case UIMenuMessageDetail.Click.BACK:
                        {
                            App.Inst.uiCommonMgr.menuMessageDetail.Hide(() => { });
                        }
                        break;
                        case UIMenuMessageDetail.Click.CLOSE:
                        {
                            // CLOSE from the detail view hides the whole menu stack: main, list
                            // and detail.
                            App.Inst.uiCommonMgr.menuMain.Hide(() => { });
                            App.Inst.uiCommonMgr.menuMessage.Hide(() => { });
                            App.Inst.uiCommonMgr.menuMessageDetail.Hide(() => { });
                        }
                        break;
                    }
                };
                App.Inst.uiCommonMgr.messageBox.onClick = (_msgClick, _id) =>
                {
                    AudioController.Play("acti_click");
                    switch (_msgClick)
                    {
                        case UIMessageBox.Click.YES:
                        {
                            // Ids are compared exactly; a null or empty id, or any other id, falls
                            // to the last branch, which just closes the box and main menu.
                            if (string.IsNullOrEmpty(_id) == false && _id.Equals("LOG_OUT") == true)
                            {
                                App.Inst.uiCommonMgr.menuMain.Hide(() => { });
                                App.Inst.uiCommonMgr.messageBox.Hide(() =>
                                {
                                    // Status changes only after the box finishes hiding, so the
                                    // main loop exits once the close animation is over.
                                    status = Status.FINISH_GO_TO_TITLE;
                                });
                            }
                            else if (string.IsNullOrEmpty(_id) == false && _id.Equals("QUIT") == true)
                                App.Inst.Quit();
                            else
                            {
                                App.Inst.uiCommonMgr.menuMain.Hide(() => { });
                                App.Inst.uiCommonMgr.messageBox.Hide(() => { });
                            }
                        }
                        break;
                        case UIMessageBox.Click.NO:
                        {
                            App.Inst.uiCommonMgr.messageBox.Hide(() => { });
                        }
                        break;
                    }
                };

                // Exit, curriculum and menu are ignored while the record button is on, i.e. from
                // the record tap until recording and its cleanup finish, so a recording cannot be
                // cut short this way.
                uiMgr.topMenu.onClick = _click =>
                {
                    AudioController.Play("acti_click");
                    switch (_click)
                    {
                        case UIWordBookTopMenu.Click.EXIT:
                        {
                            if (uiMgr.recordSound.recordSoundBtn.isOn == false)
                                status = Status.FINISH_GO_TO_LOBBY;
                        }
                        break;
                        case UIWordBookTopMenu.Click.CURRICULUM:
                        {
                            if (uiMgr.recordSound.recordSoundBtn.isOn == false)
                                status = Status.FINISH_GO_TO_LOBBY_CURRICULUM;
                        }
                        break;
                        case UIWordBookTopMenu.Click.MENU:
                        {
                            if (uiMgr.recordSound.recordSoundBtn.isOn == false)
                                App.Inst.uiCommonMgr.menuMain.Show(() => { });
                        }
                        break;
                        case UIWordBookTopMenu.Click.SPEECH_SPEED_0_8:
                        {
                            // The speed buttons only change _speechSpeed; it applies to the next
                            // playback and to how fast the progress timers advance.
                            _speechSpeed = 0.8f;
                        }
                        break;
                        case UIWordBookTopMenu.Click.SPEECH_SPEED_1_0:
                        {
                            _speechSpeed = 1.0f;
                        }
                        break;
                        case UIWordBookTopMenu.Click.SPEECH_SPEED_1_2:
                        {
                            _speechSpeed = 1.2f;
                        }
                        break;
                    }
                };
                // Only TICK plays a sound; START and STOP are accepted without any action.
                uiMgr.topMenu.onSpeechSpeedTimer = _speechSpeedTimerStatus =>
                {
                    switch (_speechSpeedTimerStatus)
                    {
                        case UIWordBookTopMenu.SpeechSpeedTimerStatus.START:
                        case UIWordBookTopMenu.SpeechSpeedTimerStatus.STOP:
                        {
                        }
                        break;
                        case UIWordBookTopMenu.SpeechSpeedTimerStatus.TICK:
                        {
                            AudioController.Play("time_tictoc");
                        }
                        break;
                    }
                };

                // Play and record handlers stay null until the main loop installs them, so taps
                // before the loop starts are ignored.
                uiMgr.playSound.onClick = null;
                uiMgr.recordSound.onClick = null;
                uiMgr.next.onClick = _click =>
                {
                    AudioController.Play("acti_click");
                    switch (_click)
                    {
                        case UIWordBookNext.Click.NEXT:
                        {
                            // Marking the next button on and setting FINISH_GO_TO_NEXT ends the
                            // main loop; the button is only shown after the third successful
                            // repeat.
                            uiMgr.next.nextBtn.isOn = true;
                            status = Status.FINISH_GO_TO_NEXT;
                        }
                        break;
                    }
                };
            }
            // 5.인사 멘트(넌 할 수 있어) : “(학습자 이름), 이 단어를 보고 여러 번 읽어보자!”
            PlayMents(GetMents(parameter, mentRes.sw_srv_enter_list));
            Debug.Log("SceneWordBook.Sequence_SubWordStaffRecordView.3  GetRepeatCount: " + scoreInfo.GetRepeatCount());
            // Each iteration runs one full attempt: wait for the play tap, play the example, wait
            // for the record tap, record, recognize, score, save. It runs only while the repeat
            // count is below the maximum; after that it just yields each frame until a handler
            // changes status.
            while (status == Status.RUN)
            {
                if (scoreInfo.GetRepeatCount() < scoreInfo.GetMaxRepeatCount())
                {
                    var score = -1f;
                    // 5.0.progress에 repeat count(반복한 횟수)를 갱신한다.
                    uiMgr.progress.SetStarCount(scoreInfo.GetRepeatCount());
                    // 5.1.평가받기
                    AudioController.Play("acti_click");
                    // 5.1.1.학생이 평가받기 버튼을 누르면 다음 단계로 넘어간다.
                    uiMgr.playSound.onClick = _click =>
                    {
                        AudioController.Play("next");
                        switch (_click)
                        {
                            case UIWordBookPlaySound.Click.PLAY_SOUND:
                            {
                                uiMgr.playSound.playSoundBtn.isOn = true;
                            }
                            break;
                        }
                    };
                    // Waits for the play tap but gives up as soon as a menu or exit handler
                    // changes status.
                    while (uiMgr.playSound.playSoundBtn.isOn == false)
                    {
                        if (status != Status.RUN)
                            break;
                        yield return null;
                    }
                    // The handler is removed right away so further taps cannot change the flag
                    // during playback.
                    uiMgr.playSound.onClick = null;
                    if (status != Status.RUN)
                        break;

                    dirCount++;
                    // The start cue's completion callback stops any remaining voice lines before
                    // the counter drops, so the example clip does not overlap them.
                    PlayMents(GetMents(parameter, mentRes.sw_srv_play_start_list),
                              () =>
                              {
                                  StopMents();
                                  dirCount--;
                              });
                    while (dirCount > 0)
                    {
                        yield return null;
                    }

                    uiMgr.staffRecord.graph.playBtn.isOn = true;
                    uiMgr.topMenu.PlaySpeechSpeedTimer();
                    // Speed changes are locked while the example plays because the progress timer
                    // below uses _speechSpeed every frame.
                    uiMgr.topMenu.SetEnableSetSpeechSpeed(false);
                    if (audioClip != null)
                    {
                        audioMgr.PlayVoice(audioClip, _speechSpeed);
                        // Clips shorter than one second are timed as one second, e.g. a 0.6 s clip
                        // still fills the bars over 1.0 scaled second.
                        var maxTime = audioClip.length > 1f ? audioClip.length : 1f;
                        var curTime = 0.0f;
                        while (curTime <= maxTime)
                        {
                            var per = curTime / maxTime;
                            uiMgr.staffRecord.graph.playSoundGraph.SetProgress(per);
                            uiMgr.staffRecord.graph.word.SetProgress(per);
                            uiMgr.staffRecord.staff.word.SetProgress(per);
                            uiMgr.staffRecord.staff.translation.SetProgress(per);
                            // Time is scaled by speech speed so the bars finish with the faster or
                            // slower playback; a 2 s clip at 1.2 completes in about 1.67 s real
                            // time.
                            curTime += Time.deltaTime * _speechSpeed;
                            yield return null;
                        }
                        audioMgr.StopPlayVoice();
                    }
                    uiMgr.topMenu.SetEnableSetSpeechSpeed(true);
                    uiMgr.topMenu.StopSpeechSpeedTimer();
                    uiMgr.staffRecord.graph.playSoundGraph.SetProgress(0f);
                    uiMgr.staffRecord.graph.word.SetProgress(0f);
                    uiMgr.staffRecord.staff.word.SetProgress(0f);
                    uiMgr.staffRecord.staff.translation.SetProgress(0f);
                    uiMgr.staffRecord.graph.playBtn.isOn = false;
                    uiMgr.playSound.playSoundBtn.isOn = false;
                    uiMgr.playSound.Hide();
                    // After the example ends the play button gives way to the record button, so
                    // the learner can only record after listening.
                    uiMgr.recordSound.Show();

                    // 5.1.2.따라 읽기
                    AudioController.Play("acti_click");
                    // 5.1.2.1.학생이 녹음하기 버튼을 누르면 다음 단계로 넘어간다.
                    uiMgr.recordSound.onClick = _click =>
                    {
                        AudioController.Play("next");
                        switch (_click)
                        {
                            case UIWordBookRecordSound.Click.RECORD_SOUND:
                            {
                                // Setting isOn here also blocks the exit, curriculum and menu
                                // buttons in the top menu handler until it is reset after
                                // recording.
                                uiMgr.recordSound.recordSoundBtn.isOn = true;
                            }
                            break;
                        }
                    };
                    // Same wait pattern as the play tap: polls the flag and leaves early if status
                    // changes.
                    while (uiMgr.recordSound.recordSoundBtn.isOn == false)
                    {
                        if (status != Status.RUN)
                            break;
                        yield return null;
                    }
                    uiMgr.recordSound.onClick = null;
                    if (status != Status.RUN)
                        break;

                    dirCount++;
                    PlayMents(GetMents(parameter, mentRes.sw_srv_rec_start_list),
                              () =>
                              {
                                  StopMents();
                                  dirCount--;
                              });
                    while (dirCount > 0)
                    {
                        yield return null;
                    }

                    uiMgr.staffRecord.graph.recordBtn.isOn = true;
                    uiMgr.topMenu.SetEnableSetSpeechSpeed(false);
                    // Spectrum analyzer is built before recording starts and refreshed every frame
                    // in the timing loop.
                    uiMgr.staffRecord.graph.recordSoundGraph.BuildSpectrumAnalyzer();
                    Debug.Log("SceneWordBook.Sequence_SubWordStaffRecordView.4  audioClip.length: " + audioClip?.length);
                    // Recording length is the example length plus two seconds, truncated to whole
                    // seconds, e.g. 1.6 s gives (int)3.6 = 3. With no example clip it is (int)2.0
                    // = 2.
                    int recordLength = (int)((audioClip?.length ?? 0f) + 2.0f);
                    audioMgr.RecordVoice(recordLength);
                    // Without an example clip there is no timing loop, so StopRecordVoice below
                    // runs right after RecordVoice.
                    if (audioClip != null)
                    {
                        {
                            // The progress window is the larger of the recorder minimum and
                            // recordLength; like playback it advances by deltaTime times speech
                            // speed, so at 0.8 a 3 second window lasts 3.75 s real time.
                            var maxTime = System.Math.Max(AudioMgr.RECORD_MIN_SECOND, recordLength);
                            var curTime = 0.0f;
                            while (curTime <= maxTime)
                            {
                                var per = curTime / maxTime;
                                uiMgr.staffRecord.graph.recordSoundGraph.SetProgress(per);
                                uiMgr.staffRecord.graph.word.SetProgress(per);
                                uiMgr.staffRecord.staff.word.SetProgress(per);
                                uiMgr.staffRecord.staff.translation.SetProgress(per);
                                curTime += Time.deltaTime * _speechSpeed;
                                // Feeds the live voice source to the analyzer each frame so the
                                // bars follow the microphone input.
                                uiMgr.staffRecord.graph.recordSoundGraph.RefreshSpectrumAnalyzer(audioMgr.voice);
                                yield return null;
                            }
                        }
                    }
                    audioMgr.StopRecordVoice();
                    // Spectrum data is cleared before the wave view of the recording is built
                    // below; both are drawn on the same record graph.
                    uiMgr.staffRecord.graph.recordSoundGraph.ClearSpectrumAudioInfo();
                    uiMgr.topMenu.SetEnableSetSpeechSpeed(true);
                    uiMgr.staffRecord.graph.recordSoundGraph.SetProgress(0f);
                    uiMgr.staffRecord.graph.word.SetProgress(0f);
                    uiMgr.staffRecord.staff.word.SetProgress(0f);
                    uiMgr.staffRecord.staff.translation.SetProgress(0f);
                    uiMgr.staffRecord.graph.recordBtn.isOn = false;
                    uiMgr.recordSound.recordSoundBtn.isOn = false;
                    uiMgr.playSound.Show();
                    uiMgr.recordSound.Hide();

                    // 5.4.점수 반영
                    score = -1f;
                    {
                        var recordAudioClip = audioMgr.GetRecordAudioClip();
                        if (recordAudioClip != null)
                        {
                            // The trimmed clip gets 0.1 s of silence attached and is then used for
                            // the wave graph, the saved file, recognition and replay.
                            recordAudioClip = SaveWav.TrimSilenceNoAbsolute(recordAudioClip, 0.0001f); // trim silence
                            recordAudioClip = SaveWav.AttachSilence(recordAudioClip, 0.1f);
                            uiMgr.staffRecord.graph.recordSoundGraph.BuildWaveAudioInfo(recordAudioClip, 4, 4);
                            // The expected text skips null or empty word pieces; otherwise it
                            // matches the concatenated example word built earlier.
                            string recordWord = "";
                            foreach (var curWord in exampleWords)
                            {
                                if (string.IsNullOrEmpty(curWord) == false)
                                {
                                    recordWord += curWord;
                                }
                            }
                            // File name is the user id plus a 14-digit local timestamp, so two
                            // saves in the same second by the same user would share a name.
                            string recordFileName = App.Inst.dataMgr.userId
                                + "_" + System.DateTime.Now.ToString("yyyyMMddHHmmss")
                                + ".wav";
                            Debug.Log("SceneWordBook.Sequence_SubWordStaffRecordView.6.0.2  Permission.ExternalStorageWrite: " +
                                      UnityEngine.Android.Permission.HasUserAuthorizedPermission(UnityEngine.Android.Permission.ExternalStorageWrite));
                            // The recording is written under the app's persistent data path; the
                            // permission value above is only logged.
                            SaveWav.SaveToFile(recordFileName, recordAudioClip, Application.persistentDataPath);

                            AudioClip liveServerAttachedAudioClip = SaveWav.AttachSilence(recordAudioClip, 0.0f);
                            bool t_isSpeechRecognizeDone = false;
                            string t_recognizedTxt = "";
                            // Recognition is asynchronous; the callback sets the done flag and the
                            // recognized text, which the loop below polls.
                            App.Inst.speechRecognizeMgr.StartProcessing(liveServerAttachedAudioClip, _resTxt => {
                                t_isSpeechRecognizeDone = true;
                                t_recognizedTxt = _resTxt;
                            });
                            // The coroutine stays here, one frame at a time, until the recognizer
                            // calls back; status changes are not checked during this wait.
                            while (t_isSpeechRecognizeDone == false) {
                                yield return null;
                            }

                            // The expected word and the recognized text are compared by the
                            // analysis helper; only its totalScore is used for grading and saving.
                            VoiceLog t_voiceLog = SpeechRecognitionAnalysis.VoiceMaxMatchAnalysis(recordWord, t_recognizedTxt);
                            score = t_voiceLog.totalScore;

                            Debug.Log($"SceneWordBook.Sequence_SubWordStaffRecordView.2.1  recognized  t_recognizedTxt: {t_recognizedTxt}  score: {t_voiceLog.totalScore}  recordWord: {recordWord}  t_recognizedTxt: {t_recognizedTxt}");
                            Debug.Log("SceneWordBook.Sequence_SubWordStaffRecordView.7");
                        }
                        // The learner's trimmed recording is replayed at the current speed; as
                        // with the example, the wait lasts at least one scaled second.
                        if (recordAudioClip != null)
                        {
                            audioMgr.PlayVoice(recordAudioClip, _speechSpeed);
                            var maxTime = recordAudioClip.length > 1f ? recordAudioClip.length : 1f;
                            var curTime = 0.0f;
                            while (curTime <= maxTime)
                            {
                                curTime += Time.deltaTime * _speechSpeed;
                                yield return null;
                            }
                            audioMgr.StopPlayVoice();
                        }
                    }
                    // The grade selects the badge shown in EVALUATE mode: S, A, B and C map to the
                    // same letter, and D or any other value shows F. Each case hides the box first
                    // and re-shows it, waiting for the show to finish.
                    switch (App.Inst.dataMgr.CalculateScoreGrade(score))
                    {
                        case GradeType.S:
                        {
                            dirCount++;
                            uiMgr.msgBox.Hide(() => {
                                uiMgr.msgBox.Show(UIWordBookMsgBox.Mode.EVALUATE, UIWordBookMsgBox.Grade.S, () => {
                                    dirCount--;
                                });
                            });
                            while (dirCount > 0)
                            {
                                yield return null;
                            }
                        }
                        break;
                        case GradeType.A:
                        {
                            dirCount++;
                            uiMgr.msgBox.Hide(() => {
                                uiMgr.msgBox.Show(UIWordBookMsgBox.Mode.EVALUATE, UIWordBookMsgBox.Grade.A, () => {
                                    dirCount--;
                                });
                            });
                            while (dirCount > 0)
                            {
                                yield return null;
                            }
                        }
                        break;
                        case GradeType.B:
                        {
                            dirCount++;
                            uiMgr.msgBox.Hide(() => {
                                uiMgr.msgBox.Show(UIWordBookMsgBox.Mode.EVALUATE, UIWordBookMsgBox.Grade.B, () => {
                                    dirCount--;
                                });
                            });
                            while (dirCount > 0)
                            {
                                yield return null;
                            }
                        }
                        break;
                        case GradeType.C:
                        {
                            dirCount++;
                            uiMgr.msgBox.Hide(() => {
                                uiMgr.msgBox.Show(UIWordBookMsgBox.Mode.EVALUATE, UIWordBookMsgBox.Grade.C, () => {
                                    dirCount--;
                                });
                            });
                            while (dirCount > 0)
                            {
                                yield return null;
                            }
                        }
                        break;
                        case GradeType.D:
                        default:
                        {
                            dirCount++;
                            uiMgr.msgBox.Hide(() => {
                                uiMgr.msgBox.Show(UIWordBookMsgBox.Mode.EVALUATE, UIWordBookMsgBox.Grade.F, () => {
                                    dirCount--;
                                });
                            });
                            while (dirCount > 0)
                            {
                                yield return null;
                            }
                        }
                        break;
                    }
                    dirCount++;
                    // The grade is recomputed from the same score to choose feedback lines; this
                    // wait and the short delay below stop early if status changes.
                    PlayMents(GetFeedbackGradeMents(parameter, App.Inst.dataMgr.CalculateScoreGrade(score)),
                              () => {
                                  dirCount--;
                              });
                    while (dirCount > 0)
                    {
                        if (status != Status.RUN)
                            break;
                        yield return null;
                    }

                    // Holds the graded box on screen for about 0.2 s after the feedback lines end.
                    var delay = 0.2f;
                    while (delay > 0f)
                    {
                        if (status != Status.RUN)
                            break;

                        delay -= Time.deltaTime;
                        yield return null;
                    }
                    uiMgr.staffRecord.graph.recordSoundGraph.ClearWaveAudioInfo();

                    // The box returns to listen-and-say mode before stars and saving, ready for
                    // the next attempt.
                    dirCount++;
                    uiMgr.msgBox.Hide(() =>
                    {
                        uiMgr.msgBox.Show(UIWordBookMsgBox.Mode.LISTEN_AND_SAY, UIWordBookMsgBox.Grade.INVALID, () =>
                        {
                            dirCount--;
                        });
                    });
                    while (dirCount > 0)
                    {
                        yield return null;
                    }

                    // 5.3.받은 점수 결과에 따른 별 추가 등등의 데이터 갱신
                    if (score >= 0f)
                    {
                        scoreInfo.SetRepeatCount(scoreInfo.GetRepeatCount() + 1);
                        // A negative stored score counts as 0 before adding, e.g. stored -1 plus
                        // 80 gives 80, and stored 80 plus 70 gives 150.
                        scoreInfo.SetEvaluateScore(Mathf.Max(0f, scoreInfo.GetEvaluateScore()) + score);
                        // The updated score info is stored locally under scoreKey before the
                        // server save below.
                        App.Inst.dataMgr.SetScoreInfo(scoreKey, scoreInfo);
                        uiMgr.progress.SetStarCount(scoreInfo.GetRepeatCount());

                        int t_gainStar = App.Inst.dataMgr.CalculateScoreGainStar(score);
                        // 전체 별 갱신
                        if (t_gainStar > 0)
                        {
                            // The local star total is raised and animated before any server call,
                            // so the display already shows the new stars even if a save fails
                            // afterwards.
                            App.Inst.dataMgr.SetStarCount(App.Inst.dataMgr.starCount + t_gainStar);
                            dirCount++;
                            uiMgr.topMenu.SetStarCount(App.Inst.dataMgr.starCount, false, () => { dirCount--; });
                            while (dirCount > 0)
                            {
                                yield return null;
                            }
                        }

                        bool reqIsSuccess = false;
                        dirCount++;
                        // Score data is saved first; a failure here skips the star save and any
                        // ments and sends the flow to the title.
                        StartCoroutine(SaveData(scoreKey, scoreInfo, _isSuccess =>
                        {
                            dirCount--;
                            reqIsSuccess = _isSuccess;
                        }));
                        while (dirCount > 0)
                        {
                            yield return null;
                        }
                        if (reqIsSuccess == true)
                        {
                            // The star total is sent only when stars were gained; otherwise
                            // reqIsSuccess keeps the score save result.
                            if (t_gainStar > 0)
                            {
                                // 전체 별 서버 갱신
                                reqIsSuccess = false;
                                dirCount++;
                                StartCoroutine(SaveStarCount(App.Inst.dataMgr.starCount, _isSuccess =>
                                {
                                    dirCount--;
                                    reqIsSuccess = _isSuccess;
                                }));
                                while (dirCount > 0)
                                {
                                    yield return null;
                                }

                                Debug.Log("SceneWordBook.Sequence_SubWordStaffRecordView.12.1  reqIsSuccess: " + reqIsSuccess);
                            }
                            if (reqIsSuccess == true)
                            {
                                // The voice line depends on the new repeat count; counts other
                                // than 1, 2 or 3 play nothing.
                                switch (scoreInfo.GetRepeatCount())
                                {
                                    case 1:
                                    {
                                        dirCount++;
                                        PlayMents(GetMents(parameter, mentRes.sw_srv_1_star_list),
                                                  () =>
                                                  {
                                                      dirCount--;
                                                  });
                                        while (dirCount > 0)
                                        {
                                            yield return null;
                                        }
                                    }
                                    break;
                                    case 2:
                                    {
                                        dirCount++;
                                        PlayMents(GetMents(parameter, mentRes.sw_srv_2_star_list),
                                                  () =>
                                                  {
                                                      dirCount--;
                                                  });
                                        while (dirCount > 0)
                                        {
                                            yield return null;
                                        }
                                    }
                                    break;
                                    case 3:
                                    {
                                        dirCount++;
                                        // On the third repeat the play button is replaced by the
                                        // next button, whose handler ends the loop with
                                        // FINISH_GO_TO_NEXT.
                                        uiMgr.playSound.Hide();
                                        uiMgr.next.Show(() => {
                                            dirCount--;
                                        });
                                        while (dirCount > 0)
                                        {
                                            yield return null;
                                        }
                                        // The next button is reset to off so its handler, not a
                                        // leftover state, decides when to advance.
                                        uiMgr.next.nextBtn.isOn = false;
                                        dirCount++;
                                        PlayMents(GetMents(parameter, mentRes.sw_srv_3_star_list),
                                                  () =>
                                                  {
                                                      dirCount--;
                                                  });
                                        while (dirCount > 0)
                                        {
                                            yield return null;
                                        }
                                    }
                                    break;
                                }
                            }
                            else
                            {
                                // Failure of the star save after a successful score save also ends
                                // the loop toward the title.
                                status = Status.FINISH_GO_TO_TITLE;
                            }
                        }
                        else
                        {
                            status = Status.FINISH_GO_TO_TITLE;
                        }
                    }
                }
                // Yields once per iteration so the loop never spins within one frame, including
                // after the repeat maximum is reached.
                yield return null;
            }
            // Stops any voice line still playing, e.g. when an exit happened during feedback.
            StopMents();
            // 6.이 scene과 관련된 ui의 event를 비우고 다음 scene에서 보여줄 ui event를 갱신한다.
            {
                // Every handler bound in steps 3 and 4 or inside the loop is set to null before
                // the fade, so later taps cannot change this coroutine's status.
                uiMgr.staffRecord.graph.onClick = null;
                uiMgr.next.onClick = null;
                uiMgr.recordSound.onClick = null;
                uiMgr.playSound.onClick = null;
                uiMgr.topMenu.onSpeechSpeedTimer = null;
                uiMgr.topMenu.onClick = null;
                App.Inst.uiCommonMgr.messageBox.onClick = null;
                App.Inst.uiCommonMgr.menuMessageDetail.onClick = null;
                App.Inst.uiCommonMgr.menuMessage.onClick = null;
                App.Inst.uiCommonMgr.menuVolume.onVolume = null;
                App.Inst.uiCommonMgr.menuVolume.onClick = null;
                App.Inst.uiCommonMgr.menuAbout.onClick = null;
                App.Inst.uiCommonMgr.menuMain.onClick = null;
                dirCount++;
                // The fade-in covers the screen; the counter wait below keeps the panels visible
                // until it is opaque.
                App.Inst.uiCommonMgr.fader.Show(() =>
                {
                    dirCount--;
                });
            }

            while (dirCount > 0)
            {
                yield return null;
            }
            // 7.모든 처리가 끝난 뒤, 잠시 숨어있던 ui를 종료한다.
            {
                // The staff record panel is cleared of letters and graph data before its parts are
                // hidden, so the next word starts from an empty panel.
                uiMgr.staffRecord.Clear();
                uiMgr.staffRecord.staff.Hide();
                uiMgr.staffRecord.graph.Hide();
                uiMgr.staffRecord.Hide();
                uiMgr.next.Hide();
                uiMgr.recordSound.Hide();
                uiMgr.playSound.Hide();
                uiMgr.progress.Hide();
                uiMgr.topMenu.Hide();
                uiMgr.zalreRio.Hide();
                uiMgr.msgBox.Hide();
                uiMgr.bg.Hide();
                App.Inst.uiCommonMgr.messageBox.Hide();
                App.Inst.uiCommonMgr.menuMessageDetail.Hide();
                App.Inst.uiCommonMgr.menuMessage.Hide();
                App.Inst.uiCommonMgr.menuVolume.Hide();
                App.Inst.uiCommonMgr.menuAbout.Hide();
                App.Inst.uiCommonMgr.menuMain.Hide();
            }
            // 8.다음에 이곳에서 필요 없는 파일모음(맵, 오브젝트, 사운드 등)을 정리한다.
            {
                // Assets loaded in step 0 are released only after all UI that used them is hidden.
                parameter.Unload();
            }
            // The status reported is the one that ended the loop, so the caller chooses next,
            // lobby, curriculum or title from it.
            onResult?.Invoke(status);
        }
    }
}
