/*
 * Runs one listen-and-record step of a word book as a coroutine. It loads the step's images and
 * voices and shows the staff and graph view. It then repeats rounds of playing the example
 * sentence, recording the learner, scoring the recording through speech recognition and saving the
 * result. Callbacks installed here share the local status with the coroutine, and any value other
 * than RUN ends the loop. The local dirCount is raised before each animated or asynchronous call,
 * lowered in its completion callback, and polled until zero. On exit, callbacks are cleared,
 * panels hidden, the parameter unloaded and onResult given the final status.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Phonics
{
    public sealed partial class SceneWordBook : SceneBase
    {
        /// <summary>
        /// parameter supplies the book, unit and audio data. scoreKey and scoreInfo identify and
        /// hold the saved progress for this step, and its repeat count drives both the star display
        /// and whether another round runs. onResult, when not null, receives the status that ended
        /// the step. scoreInfo is dereferenced in the first log line, so it must not be null.
        /// </summary>
        private System.Collections.IEnumerator Sequence_BookStaffRecordView(DataMgr.Book_StaffRecordViewParameter parameter, string scoreKey, DataMgr.ScoreInfo scoreInfo, System.Action<Status> onResult)
        {
            Debug.Log("SceneWordBook.Sequence_BookStaffRecordView.0  parameter: " + (parameter != null ? parameter.ToString() : null) + "  GetRepeatCount: " + scoreInfo.GetRepeatCount());

            // Ment resource row whose lists (enter, play start, record start and one per star
            // count) are turned into voice lines through GetMents during the step.
            var mentRes = App.Inst.tableMgr.Find<MentResDataTable>().Find();

            // Count of pending animations and asynchronous calls. Each ++ is paired with a -- in a
            // completion callback, and every while (0 != dirCount) loop waits for all of them. It
            // is shared by every wait in the method, so a callback that never fires keeps the
            // coroutine waiting.
            int dirCount = 0;

            // Captured by every handler below. RUN keeps the main loop going, and the FINISH_*
            // values end it and are passed to onResult.
            Status status = Status.RUN;

            // Load reports through its callback. FINISH_GO_TO_NEXT is reused here only as the
            // success marker and is reset to RUN after the check.
            yield return StartCoroutine
            (
                parameter.Load
                (
                    _imageAB
                    , _voiceAB
                    , (bool _isSuccess) =>
                    {
                        status = _isSuccess ? Status.FINISH_GO_TO_NEXT : Status.FINISH_GO_TO_TITLE;
                    }
                )
            );

            // A failed load hands FINISH_GO_TO_TITLE to the caller right away, before any panel is
            // shown or hidden.
            if (status != Status.FINISH_GO_TO_NEXT)
            {
                if (onResult != null)
                {
                    onResult.Invoke(status);
                }

                yield break;
            }

            // Reset so the success marker left by Load is not taken for the learner pressing Next.
            status = Status.RUN;

                // Close any shared menu or message box that is still open before the word book
                // panels appear.
                App.Inst.uiCommonMgr.menuMain.Hide();
                App.Inst.uiCommonMgr.menuAbout.Hide();
                App.Inst.uiCommonMgr.menuVolume.Hide();
                App.Inst.uiCommonMgr.menuMessage.Hide();
                App.Inst.uiCommonMgr.menuMessageDetail.Hide();
                App.Inst.uiCommonMgr.messageBox.Hide();

                // Start state of a round: the play button is visible, while the record button and
                // Next stay hidden until their phase.
                uiMgr.bg.Show();
                uiMgr.msgBox.Show(UIWordBookMsgBox.Mode.LISTEN_AND_SAY, UIWordBookMsgBox.Grade.INVALID);
                uiMgr.zalreRio.Show();
                uiMgr.topMenu.Show();
                uiMgr.progress.Show();
                uiMgr.playSound.Show();
                uiMgr.recordSound.Hide();
                uiMgr.next.Hide();

                // The outer Show counts as one pending item. Its callback releases it and
                // registers the graph and staff animations, so dirCount only reaches zero after
                // all three finish. The count drops and rises inside the same callback, so the
                // polling loop never sees the zero in between.
                ++dirCount;
                uiMgr.staffRecord.Show
                (
                    () =>
                    {
                        --dirCount;

                        ++dirCount;

                        uiMgr.staffRecord.graph.Show
                        (
                            () =>
                            {
                                --dirCount;
                            }
                        );

                        ++dirCount;
                        uiMgr.staffRecord.staff.Show
                        (
                            () =>
                            {
                                --dirCount;
                            }
                        );
                    }
                );

                // Wait until the staffRecord panel and both of its child panels have finished
                // showing.
                while(0 != dirCount)
                {
                    yield return null;
                }

                // The header and progress are filled only after the entry animations finish. The
                // speed selector starts at 1.0 and _speechSpeed is set to match, because the
                // playback and recording loops read _speechSpeed directly.
                uiMgr.topMenu.SetUnitTitleAndCCDisplayName(parameter.unitResData.GetTitle(), parameter.bookCCResData.GetBookDisplayName());
                uiMgr.topMenu.SetStarCount(App.Inst.dataMgr.starCount, true);
                uiMgr.topMenu.SetEnableSetSpeechSpeed(true);
                uiMgr.topMenu.SetSpeechSpeed(UIWordBookTopMenu.SpeechSpeedType._1_0);
                _speechSpeed = 1.0f;

                // Progress starts from the stars already earned for this step, so a step resumed
                // from saved data shows its saved repeat count.
                uiMgr.progress.SetMode(UIWordBookProgress.Mode.THREE);
                uiMgr.progress.SetStarCount(scoreInfo.GetRepeatCount());

                // Both toggles also act as phase flags. The loops below wait for isOn to become
                // true, and other handlers check them to block navigation during a round.
                uiMgr.playSound.playSoundBtn.isOn = false;
                uiMgr.recordSound.recordSoundBtn.isOn = false;

                // May be null. The timed play and record loops below run only when it is not.
                AudioClip exampleAudioClip = parameter.FindAudioClip(parameter.bookRes.GetExampleAudio());

                var exampleWords = parameter.bookRes.GetExampleWords();
                var examplePitches = parameter.bookRes.GetExamplePitches();
                var exampleTranslations = parameter.bookRes.GetExampleTranslations();

                // One entry per example word, each with two trailing spaces, laid out by the staff
                // word row together with examplePitches. For the words "I" and "am" the list is "I
                // " and "am  ".
                var words = new List<string>();
                {
                    foreach (var exampleWord in exampleWords)
                    {
                        words.Add(exampleWord + "  ");
                    }
                }

                // The same words joined into one line for the graph. With "I" and "am" this builds
                // "I  am  ", and Trim turns it into "I  am".
                string tmpText = string.Empty;
                foreach (var exampleWord in exampleWords)
                {
                    tmpText = tmpText + (exampleWord + "  ");
                }
                tmpText = tmpText.Trim();

                // Translations joined with single spaces and trimmed, then shown on the staff as a
                // single entry.
                string meaning = string.Empty;
                foreach (var translation in exampleTranslations)
                {
                    meaning = meaning + (translation + " ");
                }
                meaning = meaning.Trim();

                // The graph's play waveform is built from the example clip alone, and the graph
                // word row is filled from the joined sentence.
                uiMgr.staffRecord.graph.playSoundGraph.BuildAudioInfo(new List<AudioClip>() { exampleAudioClip }, 4);
                uiMgr.staffRecord.graph.word.CreateLettersForFullSlot(tmpText);

                // Staff rows are anchored at the position of the graph's first letter. If the
                // graph produced no letter, the staff rows get no new letters.
                var firstLetterItem = uiMgr.staffRecord.graph.word.GetFirstLetter();
                if (firstLetterItem != null)
                {
                    uiMgr.staffRecord.staff.translation.DeleteLetters();
                    uiMgr.staffRecord.staff.word.AddLetters(firstLetterItem.GetPosition(), words, examplePitches);

                    uiMgr.staffRecord.staff.translation.AddLetters(firstLetterItem.GetPosition(), new List<string>() { meaning });
                }

                // All progress bars and graph toggles start cleared so the first round begins from
                // zero.
                uiMgr.staffRecord.staff.word.SetProgress(0.0f);
                uiMgr.staffRecord.staff.translation.SetProgress(0.0f);

                uiMgr.staffRecord.graph.playBtn.isOn = false;
                uiMgr.staffRecord.graph.recordBtn.isOn = false;

                uiMgr.staffRecord.graph.playSoundGraph.SetProgress(0.0f);
                uiMgr.staffRecord.graph.recordSoundGraph.SetProgress(0.0f);
                uiMgr.staffRecord.graph.word.SetProgress(0.0f);

                // Graph clicks replay sounds outside the round. PLAY_SOUND plays the example at
                // the current speed. RECORD_SOUND plays the last recording with near-silent edges
                // trimmed at threshold 0.0001, and does nothing when no recording exists.
                uiMgr.staffRecord.graph.onClick = (UIWordBookStaffRecordGraph.Click _click) =>
                {
                    Debug.Log("SceneWordBook.Sequence_BookStaffRecordView.1  staffRecordGraph.onClick.0  _click: " + _click.ToString() + "  audioClip: " + (exampleAudioClip != null ? exampleAudioClip.ToString() : null));

                    switch (_click)
                    {
                        case UIWordBookStaffRecordGraph.Click.PLAY_SOUND:
                        {
                            audioMgr.PlayVoice(exampleAudioClip, _speechSpeed);
                        }
                        break;
                        case UIWordBookStaffRecordGraph.Click.RECORD_SOUND:
                        {
                            var recordAudioClip = audioMgr.GetRecordAudioClip();

                            Debug.Log("SceneWordBook.Sequence_BookStaffRecordView.2  _click: " + _click.ToString() + "  recordAudioClip: " + (recordAudioClip != null ? recordAudioClip.ToString() : null));

                            if (recordAudioClip != null) {
                                recordAudioClip = SaveWav.TrimSilenceNoAbsolute(recordAudioClip, 0.0001f);

                                audioMgr.PlayVoice(recordAudioClip, _speechSpeed);
                            }
                        }
                        break;
                        default: break;
                    }
                };

                // Fading out the cover is the last setup step. The wait below covers it and any
                // setup item still pending.
                ++dirCount;
                App.Inst.uiCommonMgr.fader.Hide
                (
                    () =>
                    {
                        --dirCount;
                    }
                );

            while (0 != dirCount)
            {
                yield return null;
            }

            {
                // Shared menu handlers are installed only after the view is visible. Sub-menus
                // open on top of the main menu. Their BACK hides only themselves, while CLOSE also
                // hides the main menu.
                App.Inst.uiCommonMgr.menuMain.onClick = (UIMenuMain.Click _click) =>
                {
                    AudioController.Play("acti_click");

                    switch (_click)
                    {
                        case UIMenuMain.Click.ABOUT:
                        {
                            App.Inst.uiCommonMgr.menuAbout.Show
                            (
                                () =>
                                {
                                }
                            );
                        }
                        break;
                        case UIMenuMain.Click.VOLUME:
                        {
                            App.Inst.uiCommonMgr.menuVolume.Show
                            (
                                () =>
                                {
                                }
                            );
                        }
                        break;
                        case UIMenuMain.Click.MESSAGE:
                        {
                            App.Inst.uiCommonMgr.menuMessage.Show
                            (
                                () =>
                                {
                                }
                            );
                        }
                        break;
                        case UIMenuMain.Click.LOG_OUT:
                        {
                            // Log-out and quit only fill a confirmation box tagged with an id. The
                            // messageBox handler below acts on that id when YES is pressed.
                            AudioController.Play("haksubeul");
                            App.Inst.uiCommonMgr.messageBox.SetMessage
                            (
                                "LOG_OUT",
                                "지금 로그아웃을 하시면\n다시 시작하셔야 합니다.",
                                "로그아웃 하시겠습니까?"
                            );
                            App.Inst.uiCommonMgr.messageBox.Show
                            (
                                () =>
                                {
                                }
                            );
                        }
                        break;
                        case UIMenuMain.Click.QUIT:
                        {
                            App.Inst.uiCommonMgr.messageBox.SetMessage
                            (
                                "QUIT",
                                "지금 종료하시면\n다시 시작하셔야 합니다.",
                                "종료하시겠습니까?"
                            );
                            App.Inst.uiCommonMgr.messageBox.Show
                            (
                                () =>
                                {
                                }
                            );
                        }
                        break;
                        case UIMenuMain.Click.CLOSE:
                        {
                            App.Inst.uiCommonMgr.menuMain.Hide
                            (
                                () =>
                                {
                                }
                            );
                        }
                        break;
                    }
                };

                App.Inst.uiCommonMgr.menuAbout.onClick = (UIMenuAbout.Click _click) =>
                {
                    AudioController.Play("acti_click");

                    switch (_click)
                    {
                        case UIMenuAbout.Click.BACK:
                        {
                            App.Inst.uiCommonMgr.menuAbout.Hide
                            (
                                () =>
                                {
                                }
                            );
                        }
                        break;
                        case UIMenuAbout.Click.CLOSE:
                        {
                            App.Inst.uiCommonMgr.menuMain.Hide
                            (
                                () =>
                                {
                                }
                            );

                            App.Inst.uiCommonMgr.menuAbout.Hide
                            (
                                () =>
                                {
                                }
                            );
                        }
                        break;
                    }
                };

                App.Inst.uiCommonMgr.menuVolume.onClick = (UIMenuVolume.Click _click) =>
                {
                    AudioController.Play("acti_click");

                    switch (_click)
                    {
                        case UIMenuVolume.Click.BACK:
                        {
                            App.Inst.uiCommonMgr.menuVolume.Hide
                            (
                                () =>
                                {
                                }
                            );
                        }
                        break;
                        case UIMenuVolume.Click.CLOSE:
                        {
                            App.Inst.uiCommonMgr.menuMain.Hide
                            (
                                () =>
                                {
                                }
                            );

                            App.Inst.uiCommonMgr.menuVolume.Hide
                            (
                                () =>
                                {
                                }
                            );
                        }
                        break;
                    }
                };

                // Volume changes trigger nothing in this step. The empty handler is still cleared
                // on exit with the others.
                App.Inst.uiCommonMgr.menuVolume.onVolume = (float _volume) =>
                {

                };

                App.Inst.uiCommonMgr.menuMessage.onClick = (UIMenuMessage.Click _click, UIMenuMessageItem _item) =>
                {
                    AudioController.Play("acti_click");

                    switch (_click)
                    {
                        case UIMenuMessage.Click.BACK:
                        {
                            App.Inst.uiCommonMgr.menuMessage.Hide
                            (
                                () =>
                                {
                                }
                            );
                        }
                        break;
                        case UIMenuMessage.Click.CLOSE:
                        {
                            App.Inst.uiCommonMgr.menuMain.Hide
                            (
                                () =>
                                {
                                }
                            );

                            App.Inst.uiCommonMgr.menuMessage.Hide
                            (
                                () =>
                                {
                                }
                            );
                        }
                        break;
                        case UIMenuMessage.Click.DETAIL:
                        {
                            // _item carries the date, title and text for the detail panel and is
                            // read only for DETAIL.
                            App.Inst.uiCommonMgr.menuMessageDetail.SetMessage(_item.date, _item.title, _item.detail);

                            App.Inst.uiCommonMgr.menuMessageDetail.Show
                            (
                                () =>
                                {
                                }
                            );
                        }
                        break;
                    }
                };

                App.Inst.uiCommonMgr.menuMessageDetail.onClick = (UIMenuMessageDetail.Click _click) =>
                {
                    AudioController.Play("acti_click");

                    switch (_click)
                    {
                        case UIMenuMessageDetail.Click.BACK:
                        {
                            App.Inst.uiCommonMgr.menuMessageDetail.Hide
                            (
                                () =>
                                {
                                }
                            );
                        }
                        break;
                        case UIMenuMessageDetail.Click.CLOSE:
                        {
                            App.Inst.uiCommonMgr.menuMain.Hide
                            (
                                () =>
                                {
                                }
                            );

                            App.Inst.uiCommonMgr.menuMessage.Hide
                            (
                                () =>
                                {
                                }
                            );

                            App.Inst.uiCommonMgr.menuMessageDetail.Hide
                            (
                                () =>
                                {
                                }
                            );
                        }
                        break;
                    }
                };

                // Acts on the id given to SetMessage. YES with LOG_OUT hides the main menu and the
                // box. YES with QUIT calls App.Inst.Quit without hiding anything. YES with any
                // other or empty id hides the main menu and the box. NO hides only the box.
                App.Inst.uiCommonMgr.messageBox.onClick = (UIMessageBox.Click _msgClick, string _id) =>
                {
                    AudioController.Play("acti_click");

                    switch (_msgClick)
                    {
                        case UIMessageBox.Click.YES:
                        {
                            if (!string.IsNullOrEmpty(_id) && _id.Equals("LOG_OUT"))
                            {
                                App.Inst.uiCommonMgr.menuMain.Hide
                                (
                                    () =>
                                    {
                                    }
                                );

                                App.Inst.uiCommonMgr.messageBox.Hide
                                (
                                    () =>
                                    {
                                        // status changes only once the box has finished hiding, so
                                        // the main loop ends after the box is gone.
                                        status = Status.FINISH_GO_TO_TITLE;
                                    }
                                );
                            }
                            else if (!string.IsNullOrEmpty(_id) && _id.Equals("QUIT"))
                            {
                                App.Inst.Quit();
                            }
                            else
                            {
                                App.Inst.uiCommonMgr.menuMain.Hide
                                (
                                    () =>
                                    {
                                    }
                                );

                                App.Inst.uiCommonMgr.messageBox.Hide
                                (
                                    () =>
                                    {
                                    }
                                );
                            }
                        }
                        break;
                        case UIMessageBox.Click.NO:
                        {
                            App.Inst.uiCommonMgr.messageBox.Hide
                            (
                                () =>
                                {
                                }
                            );
                        }
                        break;
                    }
                };

                // EXIT, CURRICULUM and MENU are ignored while the record toggle is on, which
                // blocks leaving or opening the menu mid-recording. The speed buttons set
                // _speechSpeed directly, and the play and record loops read it every frame.
                uiMgr.topMenu.onClick = (UIWordBookTopMenu.Click _click) =>
                {
                    AudioController.Play("acti_click");

                    switch (_click)
                    {
                        case UIWordBookTopMenu.Click.EXIT:
                        {
                            if (!uiMgr.recordSound.recordSoundBtn.isOn) {
                                status = Status.FINISH_GO_TO_LOBBY;
                            }
                        }
                        break;
                        case UIWordBookTopMenu.Click.CURRICULUM:
                        {
                            if (!uiMgr.recordSound.recordSoundBtn.isOn) {
                                status = Status.FINISH_GO_TO_LOBBY_CURRICULUM;
                            }
                        }
                        break;
                        case UIWordBookTopMenu.Click.MENU:
                        {
                            if (!uiMgr.recordSound.recordSoundBtn.isOn) {
                                App.Inst.uiCommonMgr.menuMain.Show
                                (
                                    () =>
                                    {
                                    }
                                );
                            }
                        }
                        break;
                        case UIWordBookTopMenu.Click.SPEECH_SPEED_0_8:
                        {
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

                // Only TICK plays a sound. START and STOP are accepted and ignored.
                uiMgr.topMenu.onSpeechSpeedTimer = (UIWordBookTopMenu.SpeechSpeedTimerStatus _speechSpeedTimerStatus) =>
                {
                    switch (_speechSpeedTimerStatus)
                    {
                        case UIWordBookTopMenu.SpeechSpeedTimerStatus.START: break;
                        case UIWordBookTopMenu.SpeechSpeedTimerStatus.TICK: AudioController.Play("time_tictoc"); break;
                        case UIWordBookTopMenu.SpeechSpeedTimerStatus.STOP: break;
                    }
                };

                // The play and record buttons do nothing until the round loop assigns a handler
                // for its current phase.
                uiMgr.playSound.onClick = null;

                uiMgr.recordSound.onClick = null;

                // Next appears only after the third star. Pressing it turns the toggle on and sets
                // FINISH_GO_TO_NEXT, which ends the main loop at its next check.
                uiMgr.next.onClick = (UIWordBookNext.Click _click) =>
                {
                    AudioController.Play("acti_click");

                    switch (_click)
                    {
                        case UIWordBookNext.Click.NEXT:
                        {
                            uiMgr.next.nextBtn.isOn = true;

                            status = Status.FINISH_GO_TO_NEXT;
                        }
                        break;
                    }
                };

                // Tapping a staff word opens its vocabulary popup, but only while neither the play
                // phase nor the record phase is active. The row is looked up as "wrd_" plus the
                // trimmed letter text, so padded entries such as "am  " still match "wrd_am".
                // Words without a row do nothing. The popup resolves audio names through this
                // step's parameter.
                uiMgr.staffRecord.staff.word.onClick = (UIWordBookStaffRecordStaffLetter _letterItem) =>
                {
                    if (!uiMgr.playSound.playSoundBtn.isOn && !uiMgr.recordSound.recordSoundBtn.isOn)
                    {
                        var letterRes = App.Inst.tableMgr.Find<LetterResDataTable>().Find("wrd_" + _letterItem.GetLetter().Trim());
                        if (letterRes != null)
                        {
                            StartCoroutine(VocaPopUp((string _audioName) => { return parameter.FindAudioClip(_audioName); }, letterRes));
                        }
                    }
                };

                // The entry voice lines start without a completion callback, and nothing waits for
                // them to finish.
                PlayMents(GetMents(parameter, mentRes.bk_srv_enter_list));

                // Each pass runs one round. Once the repeat count reaches its maximum, no round
                // runs. The loop then only yields each frame until a handler changes status, for
                // example Next, Exit, Curriculum or log-out.
                while (Status.RUN == status)
                {
                    // 점수에 단계가 남아있다면 반복!!!
                    if (scoreInfo.GetRepeatCount() < scoreInfo.GetMaxRepeatCount())
                    {
                        // -1 marks no score. The value stays there when no recording exists, and a
                        // negative score skips all saving below, so the same round runs again.
                        float score = -1.0f;

                        uiMgr.progress.SetStarCount(scoreInfo.GetRepeatCount());
                        AudioController.Play("acti_click");

                        //  Listen To

                        uiMgr.playSound.onClick = (UIWordBookPlaySound.Click _click) =>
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

                        // Wait for the learner to press play. A status change from any handler
                        // breaks the wait, and the continue below lets the while condition end the
                        // loop.
                        while (!uiMgr.playSound.playSoundBtn.isOn)
                        {
                            if (Status.RUN != status)
                            {
                                break;
                            }

                            yield return null;
                        }

                        // Cleared so further presses cannot change the toggle while the example
                        // plays.
                        uiMgr.playSound.onClick = null;

                        if (Status.RUN != status)
                        {
                            continue;
                        }

                        // Play the play-start voice lines and wait until their callback stops them
                        // and releases the counter.
                        ++dirCount;
                        PlayMents
                        (
                            GetMents(parameter, mentRes.bk_srv_play_start_list),
                            () =>
                            {
                                StopMents();

                                --dirCount;
                            }
                        );
                        
                        while(0 != dirCount)
                        {
                            yield return null;
                        }

                        // The speed selector is disabled and its timer runs for the length of
                        // playback. The selector is enabled again and the timer stopped right
                        // after.
                        uiMgr.staffRecord.graph.playBtn.isOn = true;

                        uiMgr.topMenu.PlaySpeechSpeedTimer();
                        uiMgr.topMenu.SetEnableSetSpeechSpeed(false);

                        if (exampleAudioClip != null)
                        {
                            audioMgr.PlayVoice(exampleAudioClip, _speechSpeed);

                            // Progress covers at least one second of clip time and advances by
                            // deltaTime times _speechSpeed, the same speed passed to PlayVoice. A
                            // 2.4 s clip at speed 1.2 fills in about 2 s of real time, and a 0.5 s
                            // clip still takes 1 s at speed 1.0. curTime is checked before scale
                            // is computed, so scale never exceeds 1.
                            var maxTime = exampleAudioClip.length > 1.0f ? exampleAudioClip.length : 1.0f;
                            var curTime = 0.0f;

                            while (curTime <= maxTime)
                            {
                                var scale = curTime / maxTime;

                                uiMgr.staffRecord.graph.playSoundGraph.SetProgress(scale);
                                uiMgr.staffRecord.graph.word.SetProgress(scale);
                                uiMgr.staffRecord.staff.word.SetProgress(scale);
                                uiMgr.staffRecord.staff.translation.SetProgress(scale);

                                curTime += Time.deltaTime * _speechSpeed;

                                yield return null;
                            }

                            audioMgr.StopPlayVoice();
                        }

                        // Restore the speed control, clear every bar, and swap the play button for
                        // the record button so the round moves to the record phase.
                        uiMgr.topMenu.SetEnableSetSpeechSpeed(true);
                        uiMgr.topMenu.StopSpeechSpeedTimer();

                        uiMgr.staffRecord.graph.playSoundGraph.SetProgress(0.0f);
                        uiMgr.staffRecord.graph.word.SetProgress(0.0f);

                        uiMgr.staffRecord.staff.word.SetProgress(0.0f);
                        uiMgr.staffRecord.staff.translation.SetProgress(0.0f);

                        uiMgr.staffRecord.graph.playBtn.isOn = false;

                        uiMgr.playSound.playSoundBtn.isOn = false;
                        uiMgr.playSound.Hide();
                        uiMgr.recordSound.Show();

                        AudioController.Play("acti_click");

                        //  Your Turn

                        uiMgr.recordSound.onClick = (UIWordBookRecordSound.Click _click) =>
                        {
                            AudioController.Play("next");

                            switch (_click)
                            {
                                case UIWordBookRecordSound.Click.RECORD_SOUND:
                                {
                                    uiMgr.recordSound.recordSoundBtn.isOn = true;
                                }
                                break;
                            }
                        };

                        // The same wait as for play: break on a status change, then continue out
                        // of the round.
                        while (!uiMgr.recordSound.recordSoundBtn.isOn)
                        {
                            if (Status.RUN != status)
                            {
                                break;
                            }

                            yield return null;
                        }

                        uiMgr.recordSound.onClick = null;

                        if (Status.RUN != status)
                        {
                            continue;
                        }

                        // Play the record-start voice lines and wait for them to be stopped before
                        // recording begins.
                        ++dirCount;
                        PlayMents
                        (
                            GetMents(parameter, mentRes.bk_srv_rec_start_list),
                            () =>
                            {
                                StopMents();

                                --dirCount;
                            }
                        );

                        while (0 != dirCount)
                        {
                            yield return null;
                        }

                        // Recording starts only after those voice lines have finished and been
                        // stopped.
                        uiMgr.staffRecord.graph.recordBtn.isOn = true;

                        uiMgr.topMenu.SetEnableSetSpeechSpeed(false);

                        // The spectrum view is rebuilt for each recording and refreshed every
                        // frame from audioMgr.voice in the loop below.
                        uiMgr.staffRecord.graph.recordSoundGraph.BuildSpectrumAnalyzer();

                        // The time the learner actually gets is set by the timed loop below, which
                        // ends with StopRecordVoice.
                        audioMgr.RecordVoice(10);

                        Debug.Log("SceneWordBook.Sequence_BookStaffRecordView.0  RecordVoice start.");

                        if (exampleAudioClip != null)
                        {
                            // Recording lasts for the example's length or
                            // AudioMgr.RECORD_MIN_SECOND, whichever is larger, measured in clip
                            // time advanced by deltaTime times _speechSpeed. At speed 0.8, a 2 s
                            // example gives about 2.5 s of real time. If exampleAudioClip is null,
                            // the loop is skipped and recording stops at once.
                            var maxTime = Math.Max(AudioMgr.RECORD_MIN_SECOND, exampleAudioClip.length);
                            var curTime = 0.0f;

                            while (curTime <= maxTime)
                            {
                                var scale = curTime / maxTime;

                                uiMgr.staffRecord.graph.recordSoundGraph.SetProgress(scale);
                                uiMgr.staffRecord.graph.word.SetProgress(scale);
                                uiMgr.staffRecord.staff.word.SetProgress(scale);
                                uiMgr.staffRecord.staff.translation.SetProgress(scale);

                                curTime += Time.deltaTime * _speechSpeed;

                                uiMgr.staffRecord.graph.recordSoundGraph.RefreshSpectrumAnalyzer(audioMgr.voice);

                                yield return null;
                            }
                        }

                        // Reached whether or not the timed loop ran.
                        audioMgr.StopRecordVoice();

                        Debug.Log("SceneWordBook.Sequence_BookStaffRecordView.1  RecordVoice stop.");

                        uiMgr.staffRecord.graph.recordSoundGraph.ClearSpectrumAudioInfo();

                        uiMgr.topMenu.SetEnableSetSpeechSpeed(true);

                        uiMgr.staffRecord.graph.recordSoundGraph.SetProgress(0.0f);
                        uiMgr.staffRecord.graph.word.SetProgress(0.0f);

                        uiMgr.staffRecord.staff.word.SetProgress(0.0f);
                        uiMgr.staffRecord.staff.translation.SetProgress(0.0f);

                        // Reset both toggles and bring back the play button so the navigation
                        // handlers and the next round see an idle state.
                        uiMgr.staffRecord.graph.recordBtn.isOn = false;

                        uiMgr.recordSound.recordSoundBtn.isOn = false;
                        uiMgr.playSound.Show();
                        uiMgr.recordSound.Hide();

                        //  Recognizing..

                        score = -1.0f;

                        // Recognition runs only when a clip exists. The clip has its near-silent
                        // edges trimmed at threshold 0.0001, gets 0.1 s of silence attached, and
                        // is drawn as a waveform before being sent.
                        AudioClip recordAudioClip = audioMgr.GetRecordAudioClip();
                        string recordFileName;
                        AudioClip sendFileAudioClip;

                        if (recordAudioClip != null)
                        {
                            recordAudioClip = SaveWav.TrimSilenceNoAbsolute(recordAudioClip, 0.0001f);
                            recordAudioClip = SaveWav.AttachSilence(recordAudioClip, 0.1f);

                            uiMgr.staffRecord.graph.recordSoundGraph.BuildWaveAudioInfo(recordAudioClip, 4, 4);

                            //  quiz 에 대한 정답을 합친 문장
                            string recordWord = string.Empty;
                            foreach( var exampleWord in exampleWords) {
                                if( ! string.IsNullOrEmpty(exampleWord))
                                {
                                    recordWord = recordWord + exampleWord + " ";
                                }
                            }

                            recordFileName = App.Inst.dataMgr.userId + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".wav";

                            Debug.Log("SceneWordBook.Sequence_BookStaffRecordView.5  recordAudioClip: " + (recordAudioClip != null ? recordAudioClip.ToString() : null) + "  recordFileName: " + recordFileName);

                            // AttachSilence is applied again with 0.0 seconds, and its result is
                            // what StartProcessing receives.
                            sendFileAudioClip = SaveWav.AttachSilence(recordAudioClip, 0.0f);

                            // The recognizer reports through a callback, and these locals carry
                            // its result back to the coroutine. The wait below does not check
                            // status, so it lasts until the callback fires.
                            bool t_isSpeechRecognizeDone = false;
                            string t_recognizedTxt = "";

                            App.Inst.speechRecognizeMgr.StartProcessing
                            (
                                 sendFileAudioClip,
                                (string resTxt) =>
                                {
                                    t_isSpeechRecognizeDone = true;

                                    t_recognizedTxt = resTxt;
                                }
                            );

                            while (!t_isSpeechRecognizeDone)
                            {
                                yield return null;
                            }

                            // totalScore becomes the round's score. It feeds the grade, the star
                            // gain and the saved evaluation total.
                            var resultAnalysis = AI.SpeechRecognitionAnalysis.VoiceMaxMatchAnalysis(recordWord, t_recognizedTxt);
                            score = resultAnalysis.totalScore;

                            Debug.Log("SceneWordBook.Sequence_BookStaffRecordView.2.1  recognized  t_recognizedTxt: " + t_recognizedTxt + "  score: " + resultAnalysis.totalScore.ToString() + "  recordWord: " + recordWord + "  t_recognizedTxt: " + t_recognizedTxt);
                        }

                        Debug.Log("SceneWordBook.Sequence_BookStaffRecordView.7  score grade of 95  grade: " + App.Inst.dataMgr.CalculateScoreGrade(score));

                        // The learner hears their own recording at the current speed for max(1 s,
                        // clip length) of clip time. Unlike the earlier loops, no progress bars
                        // move.
                        if (recordAudioClip != null)
                        {
                            audioMgr.PlayVoice(recordAudioClip, _speechSpeed);

                            var maxTime = recordAudioClip.length > 1.0f ? recordAudioClip.length : 1.0f;
                            var curTime = 0.0f;

                            while (curTime <= maxTime)
                            {
                                curTime += Time.deltaTime * _speechSpeed;

                                yield return null;
                            }

                            audioMgr.StopPlayVoice();
                        }

                        // Grades S, A, B and C each show their own evaluation box. Any other
                        // result, including the grade for a -1 score, shows F. The box is hidden
                        // first and reshown in the new mode from the hide callback, and the wait
                        // covers both steps.
                        var gradeType = App.Inst.dataMgr.CalculateScoreGrade(score);

                        switch (gradeType)
                        {
                            case GradeType.S:
                            {
                                ++dirCount;
                                uiMgr.msgBox.Hide
                                (
                                    () =>
                                    {
                                        uiMgr.msgBox.Show
                                        (
                                            UIWordBookMsgBox.Mode.EVALUATE,
                                            UIWordBookMsgBox.Grade.S,
                                            () =>
                                            {
                                                --dirCount;
                                            }
                                        );
                                    }
                                );
                                while (0 != dirCount) {
                                    yield return null;
                                }
                            }
                            break;
                            case GradeType.A:
                            {
                                ++dirCount;
                                uiMgr.msgBox.Hide
                                (
                                    () =>
                                    {
                                        uiMgr.msgBox.Show
                                        (
                                            UIWordBookMsgBox.Mode.EVALUATE,
                                            UIWordBookMsgBox.Grade.A,
                                            () =>
                                            {
                                                --dirCount;
                                            }
                                        );
                                    }
                                );
                                while (0 != dirCount) {
                                    yield return null;
                                }
                            }
                            break;
                            case GradeType.B:
                            {
                                ++dirCount;
                                uiMgr.msgBox.Hide
                                (
                                    () =>
                                    {
                                        uiMgr.msgBox.Show
                                        (
                                            UIWordBookMsgBox.Mode.EVALUATE,
                                            UIWordBookMsgBox.Grade.B,
                                            () =>
                                            {
                                                --dirCount;
                                            }
                                        );
                                    }
                                );
                                while (0 != dirCount)
                                {
                                    yield return null;
                                }
                            }
                            break;
                            case GradeType.C:
                            {
                                ++dirCount;
                                uiMgr.msgBox.Hide
                                (
                                    () =>
                                    {
                                        uiMgr.msgBox.Show
                                        (
                                            UIWordBookMsgBox.Mode.EVALUATE,
                                            UIWordBookMsgBox.Grade.C,
                                            () =>
                                            {
                                                --dirCount;
                                            }
                                        );
                                    }
                                );
                                while (0 != dirCount) {
                                    yield return null;
                                }
                            }
                            break;
                            default:
                            {
                                ++dirCount;
                                uiMgr.msgBox.Hide
                                (
                                    () =>
                                    {
                                        uiMgr.msgBox.Show
                                        (
                                            UIWordBookMsgBox.Mode.EVALUATE,
                                            UIWordBookMsgBox.Grade.F,
                                            () =>
                                            {
                                                --dirCount;
                                            }
                                        );
                                    }
                                );
                                while (0 != dirCount) {
                                    yield return null;
                                }
                            }
                            break;
                        }

                        {
                            // Keep the evaluation on screen for about one second, cut short if a
                            // handler changes status meanwhile.
                            var curTime = 1.0f;

                            while (curTime > 0.0f)
                            {
                                if (Status.RUN != status)
                                {
                                    break;
                                }

                                curTime -= Time.deltaTime;

                                yield return null;
                            }
                        }

                        // Drop the waveform and return the message box to listen-and-say mode
                        // before the score is applied.
                        uiMgr.staffRecord.graph.recordSoundGraph.ClearWaveAudioInfo();

                        ++dirCount;
                        uiMgr.msgBox.Hide
                        (
                            () =>
                            {
                                uiMgr.msgBox.Show
                                (
                                    UIWordBookMsgBox.Mode.LISTEN_AND_SAY,
                                    UIWordBookMsgBox.Grade.INVALID,
                                    () =>
                                    {
                                        --dirCount;
                                    }
                                );
                            }
                        );
                        while (0 != dirCount) {
                            yield return null;
                        }

                        // Only a real score counts as an attempt. The repeat count rises by one,
                        // and the score is added to the evaluation total, where a negative stored
                        // total counts as 0. A stored -1 with a score of 80 gives 80; a stored 80
                        // with a score of 90 gives 170. A negative score changes nothing.
                        if (score >= 0.0f)
                        {
                            scoreInfo.SetRepeatCount(scoreInfo.GetRepeatCount() + 1);
                            scoreInfo.SetEvaluateScore(Mathf.Max(0f, scoreInfo.GetEvaluateScore()) + score);
                            // The updated scoreInfo is stored in dataMgr before SaveData reports
                            // success or failure.
                            App.Inst.dataMgr.SetScoreInfo(scoreKey, scoreInfo);

                            uiMgr.progress.SetStarCount(scoreInfo.GetRepeatCount());

                            // Gained stars are added to the local total and animated on the top
                            // bar before any save. They are sent with SaveStarCount only after
                            // SaveData succeeds.
                            int t_gainStar = App.Inst.dataMgr.CalculateScoreGainStar(score);
                            if (0 < t_gainStar)
                            {
                                App.Inst.dataMgr.SetStarCount(App.Inst.dataMgr.starCount + t_gainStar);
                                
                                ++dirCount;
                                uiMgr.topMenu.SetStarCount
                                (
                                    App.Inst.dataMgr.starCount
                                    , false
                                    ,() =>
                                    {
                                        --dirCount;
                                    }
                                );
                                while (0 != dirCount) {
                                    yield return null;
                                }
                            }

                            // SaveData is awaited through dirCount. Its result decides whether the
                            // feedback and star lines play or the step ends with
                            // FINISH_GO_TO_TITLE.
                            bool reqIsSuccess = false;
                            {
                                ++dirCount;
                                StartCoroutine
                                (
                                    SaveData
                                    (
                                        scoreKey,
                                        scoreInfo,
                                        (bool _isSuccess) =>
                                        {
                                            --dirCount;

                                            reqIsSuccess = _isSuccess;
                                        }
                                    )
                                );
                                while (0 != dirCount) {
                                    yield return null;
                                }
                            }

                            // Feedback voice lines for the round's grade play only after a
                            // successful save.
                            if(reqIsSuccess)
                            {
                                ++dirCount;
                                PlayMents
                                (
                                    GetFeedbackGradeMents(parameter, App.Inst.dataMgr.CalculateScoreGrade(score)),
                                    () =>
                                    {
                                        --dirCount;
                                    }
                                );
                                while (0 != dirCount)
                                {
                                    yield return null;
                                }
                            }

                            // When stars were gained, reqIsSuccess is reset and then reflects the
                            // star save, so a failed star save also ends the step below. Without
                            // stars, the SaveData result stands.
                            if(reqIsSuccess && 0 < t_gainStar)
                            {
                                reqIsSuccess = false;
                                {
                                    ++dirCount;
                                    StartCoroutine
                                    (
                                        SaveStarCount
                                        (
                                            App.Inst.dataMgr.starCount,
                                            (bool _isSuccess) =>
                                            {
                                                --dirCount;

                                                reqIsSuccess = _isSuccess;
                                            }
                                        )
                                    );
                                    while (0 != dirCount)
                                    {
                                        yield return null;
                                    }
                                }

                                Debug.Log("SceneWordBook.Sequence_BookStaffRecordView.12.1  reqIsSuccess: " + reqIsSuccess.ToString());
                            }

                            // Voice lines depend on the new repeat count. Counts 1 and 2 play
                            // their star lines. Count 3 replaces the play button with Next and
                            // then plays the three-star line. Other counts play nothing. A failed
                            // save sets FINISH_GO_TO_TITLE instead.
                            if (reqIsSuccess)
                            {
                                switch (scoreInfo.GetRepeatCount()) {
                                    case 1:
                                    {
                                        ++dirCount;
                                        PlayMents
                                        (
                                            GetMents(parameter, mentRes.bk_srv_1_star_list),
                                            () =>
                                            {
                                                --dirCount;
                                            }
                                        );
                                        while(0 != dirCount)
                                        {
                                            yield return null;
                                        }
                                    }
                                    break;
                                    case 2:
                                    {
                                        ++dirCount;
                                        PlayMents
                                        (
                                            GetMents(parameter, mentRes.bk_srv_2_star_list),
                                            () =>
                                            {
                                                --dirCount;
                                            }
                                        );
                                        while (0 != dirCount)
                                        {
                                            yield return null;
                                        }
                                    }
                                    break;
                                    case 3:
                                    {
                                        uiMgr.playSound.Hide();

                                        ++dirCount;
                                        uiMgr.next.Show
                                        (
                                            () =>
                                            {
                                                --dirCount;
                                            }
                                        );
                                        while (0 != dirCount)
                                        {
                                            yield return null;
                                        }

                                        // Cleared so the toggle starts unpressed. The Next handler
                                        // turns it on when the learner presses it.
                                        uiMgr.next.nextBtn.isOn = false;

                                        ++dirCount;
                                        PlayMents
                                        (
                                            GetMents(parameter, mentRes.bk_srv_3_star_list),
                                            () =>
                                            {
                                                --dirCount;
                                            }
                                        );
                                        while (0 != dirCount)
                                        {
                                            yield return null;
                                        }
                                    }
                                    break;
                                }
                            } else {
                                status = Status.FINISH_GO_TO_TITLE;
                            }
                        }
                    }

                    // One yield per pass keeps the loop from spinning within a frame when no round
                    // runs.
                    yield return null;
                }

                // Stop voice lines and clear every handler set above, so no closure can change
                // status or open UI after the step ends.
                StopMents();

                uiMgr.staffRecord.staff.word.onClick = null;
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

                // Fade the cover in and wait for it to finish before the panels behind it are
                // hidden.
                ++dirCount;
                App.Inst.uiCommonMgr.fader.Show
                (
                    () =>
                    {
                        --dirCount;
                    }
                );

                while (0 != dirCount)
                {
                    yield return null;
                }

                // Clear the staff view, hide every word book panel and shared menu, then unload
                // what parameter.Load brought in.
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

                parameter.Unload();
            }

            // Reached on every path that got past loading. status holds whichever FINISH_* value
            // ended the loop.
            if (null != onResult)
            {
                onResult(status);
            }
        }
    }
}
