/*
 * Runs one word-book exercise screen as a single Unity coroutine. It loads the parameter's assets
 * and lays out a staff and graph with up to four example words. It then loops through listen,
 * record, speech recognition and grading until a handler changes the shared status. The local
 * status and dirCount variables are the state the method shares with its callbacks. UI handlers
 * write status to end the loop. Every animated show or hide, ment playback or save request
 * increments dirCount before it starts and decrements it in its callback, so the coroutine can
 * yield until that work is done. Handlers are registered after the fade-in and set back to null
 * before the fade-out, and onResult gets the final status only after the widgets are hidden and
 * the parameter is unloaded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Phonics
{
    public sealed partial class SceneWordBook : SceneBase
    {
        /// <summary>
        /// Must be started with StartCoroutine. parameter and scoreInfo are used directly, so both
        /// must be non-null; onResult may be null. It is invoked at each of the two exits shown
        /// here: FINISH_ERROR after a failed load, or the last status value after teardown.
        /// </summary>
        private IEnumerator Sequence_MainWordStaffRecordView(DataMgr.MainWord_StaffRecordViewParameter parameter, string scoreKey, DataMgr.ScoreInfo scoreInfo, System.Action<Status> onResult)
        {
            Debug.Log("SceneWordBook.Sequence_MainWordStaffRecordView.0  parameter: " + parameter?.ToString() + "  GetRepeatCount: " + scoreInfo.GetRepeatCount());
            // Row of ment lists (entry, play start, record start, and one, two and three star)
            // that GetMents turns into the voice prompts used throughout the method.
            var mentRes = App.Inst.tableMgr.Find<MentResDataTable>().Find();
            // A wait loop below returns only once every callback started before it has fired and
            // brought this back to zero.
            var dirCount = 0;
            var status = Status.RUN;

            // 데이터 Load(프레임웍에 필요한 element)
            yield return StartCoroutine(parameter.Load(_imageAB, _voiceAB, (_isSuccess) =>
            {
                // The callback only records the outcome; the check after the yield decides whether
                // to go on.
                status = _isSuccess ? Status.FINISH_GO_TO_NEXT : Status.FINISH_ERROR;
            }));
            // On a failed load, onResult gets FINISH_ERROR. Nothing has been shown and no
            // handlers are registered, so no teardown is done.
            if (status != Status.FINISH_GO_TO_NEXT)
            {
                onResult?.Invoke(status);
                yield break;
            }

            // Reset from FINISH_GO_TO_NEXT, because the main loop and every wait inside it treat
            // any value other than RUN as the signal to leave.
            status = Status.RUN;

            // 1) 씬 프레임웍 Show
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
            // Only the play button is visible at first; the record button and Next are shown later
            // as the loop reaches those steps.
            this.uiMgr.recordSound.Hide();
            this.uiMgr.next.Hide();
            //--
            dirCount++;
            // Three animations are counted: the frame itself and, started from its callback, the
            // graph and the staff. Inside that callback the counter goes 1 to 0 and then up to 2
            // in the same synchronous call. The wait loop only checks between frames, so it never
            // sees that brief zero and leaves only after both children finish.
            this.uiMgr.staffRecord.Show(() =>
            {
                dirCount--;

                //--
                dirCount++;
                this.uiMgr.staffRecord.graph.Show(() =>
                {
                    dirCount--;
                });

                //--
                dirCount++;
                this.uiMgr.staffRecord.staff.Show(() =>
                {
                    dirCount--;
                });
            });
            //--
            while (dirCount != 0)
            {
                yield return null;
            }

            // 2) Setting 프레임웍
            this.uiMgr.topMenu.SetUnitTitleAndCCDisplayName(parameter.unitResData.GetTitle(), parameter.wordCCResData.GetWordDisplayName());
            // The star display starts from the saved total; it changes only after a round awards
            // stars.
            this.uiMgr.topMenu.SetStarCount(App.Inst.dataMgr.starCount, true);
            this.uiMgr.topMenu.SetEnableSetSpeechSpeed(true);
            // The UI speed selector is reset to 1.0. The speed handler is not set yet, so
            // _speechSpeed is reset here with it.
            this.uiMgr.topMenu.SetSpeechSpeed(UIWordBookTopMenu.SpeechSpeedType._1_0);
            this._speechSpeed = 1.0f;
            this.uiMgr.progress.SetMode(UIWordBookProgress.Mode.THREE);
            // The progress stars show the number of counted rounds stored in scoreInfo. They are
            // refreshed at the top of each round and after each scored round.
            this.uiMgr.progress.SetStarCount(scoreInfo.GetRepeatCount());
            // Both toggles are cleared because the main loop waits on them becoming true as its
            // play and record triggers.
            this.uiMgr.playSound.playSoundBtn.isOn = false;
            this.uiMgr.recordSound.recordSoundBtn.isOn = false;


            // The clip list is forced to exactly four slots so it lines up with the word, pitch
            // and translation lists. For example, 3 clips get one null appended, and 6 clips lose
            // the last two. Null slots are skipped during playback but still keep their quarter of
            // the progress bar.
            var audioClips = parameter.GetVoiceClips();
            if (audioClips.Count < 4)
            {
                while (audioClips.Count != 4)
                {
                    audioClips.Add(null);
                }
            }
            else if (audioClips.Count > 4)
            {
                while (audioClips.Count != 4)
                {
                    audioClips.RemoveAt(audioClips.Count - 1);
                }
            }

            // Same four-slot normalization for pitches; index i below reads pitches, words and
            // translations together.
            var pitches = parameter.mainWordRes.GetExamplePitches();
            if (pitches.Count < 4)
            {
                while (pitches.Count != 4)
                {
                    pitches.Add(null);
                }
            }
            else if (pitches.Count > 4)
            {
                while (pitches.Count != 4)
                {
                    pitches.RemoveAt(pitches.Count - 1);
                }
            }

            // Same four-slot normalization for the example words. These also build the expected
            // text for speech recognition.
            var words = parameter.mainWordRes.GetExampleWords();
            if (words.Count < 4)
            {
                while (words.Count != 4)
                {
                    words.Add(null);
                }
            }
            else if (words.Count > 4)
            {
                while (words.Count != 4)
                {
                    words.RemoveAt(words.Count - 1);
                }
            }

            // Same four-slot normalization for translations, shown in the staff's translation row.
            var trans = parameter.mainWordRes.GetExampleTranslations();
            if (trans.Count < 4)
            {
                while (trans.Count != 4)
                {
                    trans.Add(null);
                }
            }
            else if (trans.Count > 4)
            {
                while (trans.Count != 4)
                {
                    trans.RemoveAt(trans.Count - 1);
                }
            }

            // The graph's play waveform is built from the same four-slot clip list that playback
            // walks.
            this.uiMgr.staffRecord.graph.playSoundGraph.BuildAudioInfo(audioClips, 1);
            // The graph letters are created from the words. The staff rows below copy their
            // positions so every row lines up with the graph slots.
            this.uiMgr.staffRecord.graph.word.CreateLettersForSlot(words);
            {
                uiMgr.staffRecord.staff.word.DeleteLetters();
                //--
                for (int i = 0; i < uiMgr.staffRecord.graph.word.GetLetters().Count; i++)
                {
                    var letter = uiMgr.staffRecord.graph.word.GetLetters()[i];
                    if (letter != null)
                    {
                        // Each filled slot gets its word and that slot's pitch as text at the
                        // graph letter's position.
                        uiMgr.staffRecord.staff.word.AddLetters(letter.GetPosition(), new List<string>() { words[i] }, new List<string>() { (pitches[i]).ToString() });
                    }
                    else
                    {
                        // An empty slot still adds an entry at Vector3.zero with no text, so the
                        // staff row's indexes stay aligned with the graph's.
                        uiMgr.staffRecord.staff.word.AddLetters(Vector3.zero, null, null);
                    }
                }
            }
            {
                // Translation row built the same way, one entry per graph letter and a placeholder
                // for empty slots.
                uiMgr.staffRecord.staff.translation.DeleteLetters();
                //--
                for (int i = 0; i < uiMgr.staffRecord.graph.word.GetLetters().Count; i++)
                {
                    var letter = uiMgr.staffRecord.graph.word.GetLetters()[i];
                    if (letter != null)
                    {
                        uiMgr.staffRecord.staff.translation.AddLetters(letter.GetPosition(), new List<string>() { trans[i] });
                    }
                    else
                    {
                        uiMgr.staffRecord.staff.translation.AddLetters(Vector3.zero, null);
                    }
                }
            }
            // Every progress display starts at 0. The playback and recording loops drive them from
            // 0 towards 1, and they are reset to 0 after each pass.
            this.uiMgr.staffRecord.staff.word.SetProgress(0.0f);
            this.uiMgr.staffRecord.staff.translation.SetProgress(0.0f);
            //--
            this.uiMgr.staffRecord.graph.playBtn.isOn = false;
            this.uiMgr.staffRecord.graph.recordBtn.isOn = false;
            this.uiMgr.staffRecord.graph.playSoundGraph.SetProgress(0.0f);
            this.uiMgr.staffRecord.graph.recordSoundGraph.SetProgress(0.0f);
            this.uiMgr.staffRecord.graph.word.SetProgress(0.0f);
            // This handler stays active for the whole screen, whatever step the loop is on.
            // PLAY_SOUND starts PlayStudySound over the padded clip list. RECORD_SOUND replays the
            // latest recording at the current speed after TrimSilenceNoAbsolute with the 0.0001f
            // threshold. It does nothing when no recording exists yet.
            this.uiMgr.staffRecord.graph.onClick = (UIWordBookStaffRecordGraph.Click _click) =>
            {
                Debug.Log("SceneWordBook.Sequence_MainWordStaffRecordView.1  staffRecordGraph.onClick.0  _click: " + _click.ToString());
                switch (_click)
                {
                    case UIWordBookStaffRecordGraph.Click.PLAY_SOUND:
                        {
                            StartCoroutine(this.PlayStudySound(audioClips));
                        }
                        break;
                    case UIWordBookStaffRecordGraph.Click.RECORD_SOUND:
                        {
                            var recordAudioClip = this.audioMgr.GetRecordAudioClip();
                            Debug.Log("SceneWordBook.Sequence_MainWordStaffRecordView.2  _click: " + _click.ToString() + "  recordAudioClip: " + (recordAudioClip != null ? recordAudioClip.ToString() : null));
                            if (recordAudioClip != null)
                            {
                                recordAudioClip = SaveWav.TrimSilenceNoAbsolute(recordAudioClip, 0.0001f);
                                this.audioMgr.PlayVoice(recordAudioClip, this._speechSpeed);
                            }
                        }
                        break;
                }
            };
            //--
            dirCount++;
            // The fader hide reveals the screen. The menu and button handlers below are set only
            // after this finishes.
            App.Inst.uiCommonMgr.fader.Hide(() =>
            {
                dirCount--;
            });
            //--
            while (dirCount != 0)
            {
                yield return null;
            }

            // States Register
            App.Inst.uiCommonMgr.menuMain.onClick = (UIMenuMain.Click _click) =>
            {
                AudioController.Play("acti_click");
                switch (_click)
                {
                    case UIMenuMain.Click.ABOUT:
                        App.Inst.uiCommonMgr.menuAbout.Show(() =>
                        {
                        });
                        break;
                    case UIMenuMain.Click.VOLUME:
                        App.Inst.uiCommonMgr.menuVolume.Show(() =>
                        {
                        });
                        break;
                    case UIMenuMain.Click.MESSAGE:
                        App.Inst.uiCommonMgr.menuMessage.Show(() =>
                        {
                        });
                        break;
                    case UIMenuMain.Click.LOG_OUT:
                        {
                            AudioController.Play("haksubeul");
                            // The id passed here is what messageBox.onClick matches on YES to
                            // decide between logging out, quitting or just closing.
                            App.Inst.uiCommonMgr.messageBox.SetMessage(id: "LOG_OUT", desc: "지금 로그아웃을 하시면\n다시 시작하셔야 합니다.", message: "로그아웃 하시겠습니까?");
                            App.Inst.uiCommonMgr.messageBox.Show(() =>
                            {
                            });
                        }
                        break;
                    case UIMenuMain.Click.QUIT:
                        {
                            App.Inst.uiCommonMgr.messageBox.SetMessage(id: "QUIT", desc: "지금 종료하시면\n다시 시작하셔야 합니다.", message: "종료하시겠습니까?");
                            App.Inst.uiCommonMgr.messageBox.Show(() =>
                            {
                            });
                        }
                        break;
                    case UIMenuMain.Click.CLOSE:
                        App.Inst.uiCommonMgr.menuMain.Hide();
                        break;
                }
            };
            App.Inst.uiCommonMgr.menuAbout.onClick = (UIMenuAbout.Click _click) =>
            {
                AudioController.Play("acti_click");
                switch (_click)
                {
                    case UIMenuAbout.Click.BACK:
                        App.Inst.uiCommonMgr.menuAbout.Hide();
                        break;
                    case UIMenuAbout.Click.CLOSE:
                        App.Inst.uiCommonMgr.menuMain.Hide();
                        App.Inst.uiCommonMgr.menuAbout.Hide();
                        break;
                }
            };
            App.Inst.uiCommonMgr.menuVolume.onClick = (UIMenuVolume.Click _click) =>
            {
                AudioController.Play("acti_click");
                switch (_click)
                {
                    case UIMenuVolume.Click.BACK:
                        App.Inst.uiCommonMgr.menuVolume.Hide();
                        break;
                    case UIMenuVolume.Click.CLOSE:
                        App.Inst.uiCommonMgr.menuMain.Hide();
                        App.Inst.uiCommonMgr.menuVolume.Hide();
                        break;
                }
            };
            App.Inst.uiCommonMgr.menuVolume.onVolume = (float _volume) =>
            {
            };
            App.Inst.uiCommonMgr.menuMessage.onClick = (UIMenuMessage.Click _click, UIMenuMessageItem _item) =>
            {
                AudioController.Play("acti_click");
                switch (_click)
                {
                    case UIMenuMessage.Click.BACK:
                        App.Inst.uiCommonMgr.menuMessage.Hide();
                        break;
                    case UIMenuMessage.Click.CLOSE:
                        App.Inst.uiCommonMgr.menuMain.Hide();
                        App.Inst.uiCommonMgr.menuMessage.Hide();
                        break;
                    case UIMenuMessage.Click.DETAIL:
                        App.Inst.uiCommonMgr.menuMessageDetail.SetMessage(_item.date, _item.title, _item.detail);
                        App.Inst.uiCommonMgr.menuMessageDetail.Show(() =>
                        {
                        });
                        break;
                }
            };
            App.Inst.uiCommonMgr.menuMessageDetail.onClick = (UIMenuMessageDetail.Click _click) =>
            {
                AudioController.Play("acti_click");
                switch (_click)
                {
                    case UIMenuMessageDetail.Click.BACK:
                        App.Inst.uiCommonMgr.menuMessageDetail.Hide();
                        break;
                    case UIMenuMessageDetail.Click.CLOSE:
                        App.Inst.uiCommonMgr.menuMain.Hide();
                        App.Inst.uiCommonMgr.menuMessage.Hide();
                        App.Inst.uiCommonMgr.menuMessageDetail.Hide();
                        break;
                }
            };
            // On YES with id LOG_OUT, status is set to FINISH_GO_TO_TITLE only in the hide
            // callback, so the main loop leaves after the box has finished closing. QUIT calls
            // App.Inst.Quit at once. Any other id just closes the menu and the box.
            App.Inst.uiCommonMgr.messageBox.onClick = (UIMessageBox.Click _msgClick, string _id) =>
            {
                AudioController.Play("acti_click");
                switch (_msgClick)
                {
                    case UIMessageBox.Click.YES:
                        {
                            if (!string.IsNullOrEmpty(_id) && _id.Equals("LOG_OUT"))
                            {
                                App.Inst.uiCommonMgr.menuMain.Hide();
                                App.Inst.uiCommonMgr.messageBox.Hide(() =>
                                {
                                    status = Status.FINISH_GO_TO_TITLE;
                                });
                            }
                            else if (!string.IsNullOrEmpty(_id) && _id.Equals("QUIT"))
                            {
                                App.Inst.Quit();
                            }
                            else
                            {
                                App.Inst.uiCommonMgr.menuMain.Hide();
                                App.Inst.uiCommonMgr.messageBox.Hide();
                            }
                        }
                        break;
                    case UIMessageBox.Click.NO:
                        App.Inst.uiCommonMgr.messageBox.Hide();
                        break;
                }
            };
            // EXIT, CURRICULUM and MENU are ignored while recordSoundBtn is on. That is from the
            // record click until the recording pass ends. The speed buttons set _speechSpeed,
            // which the playback, recording and replay loops read every frame.
            this.uiMgr.topMenu.onClick = (UIWordBookTopMenu.Click _click) =>
            {
                AudioController.Play("acti_click");
                switch (_click)
                {
                    case UIWordBookTopMenu.Click.EXIT:
                        {
                            if (!this.uiMgr.recordSound.recordSoundBtn.isOn)
                            {
                                status = Status.FINISH_GO_TO_LOBBY;
                            }
                        }
                        break;
                    case UIWordBookTopMenu.Click.CURRICULUM:
                        {
                            if (!this.uiMgr.recordSound.recordSoundBtn.isOn)
                            {
                                status = Status.FINISH_GO_TO_LOBBY_CURRICULUM;
                            }
                        }
                        break;
                    case UIWordBookTopMenu.Click.MENU:
                        {
                            if (!this.uiMgr.recordSound.recordSoundBtn.isOn)
                            {
                                App.Inst.uiCommonMgr.menuMain.Show(() =>
                                {
                                });
                            }
                        }
                        break;
                    case UIWordBookTopMenu.Click.SPEECH_SPEED_0_8:
                        this._speechSpeed = 0.8f;
                        break;
                    case UIWordBookTopMenu.Click.SPEECH_SPEED_1_0:
                        this._speechSpeed = 1.0f;
                        break;
                    case UIWordBookTopMenu.Click.SPEECH_SPEED_1_2:
                        this._speechSpeed = 1.2f;
                        break;
                }
            };
            // Only TICK has an effect: a tick sound each time the top menu's speed timer reports
            // one during playback.
            this.uiMgr.topMenu.onSpeechSpeedTimer = (UIWordBookTopMenu.SpeechSpeedTimerStatus _speechSpeedTimerStatus) =>
            {
                switch (_speechSpeedTimerStatus)
                {
                    case UIWordBookTopMenu.SpeechSpeedTimerStatus.START:
                        break;
                    case UIWordBookTopMenu.SpeechSpeedTimerStatus.TICK:
                        AudioController.Play("time_tictoc");
                        break;
                    case UIWordBookTopMenu.SpeechSpeedTimerStatus.STOP:
                        break;
                }
            };
            // No handlers for now; the main loop installs each one only while it waits for that
            // button and removes it afterwards.
            this.uiMgr.playSound.onClick = null;
            this.uiMgr.recordSound.onClick = null;
            // Next sets status to FINISH_GO_TO_NEXT, which ends the main loop at its next check.
            // The button is only shown after the third counted round.
            this.uiMgr.next.onClick = (UIWordBookNext.Click _click) =>
            {
                AudioController.Play("acti_click");
                switch (_click)
                {
                    case UIWordBookNext.Click.NEXT:
                        this.uiMgr.next.nextBtn.isOn = true;
                        status = Status.FINISH_GO_TO_NEXT;
                        break;
                }
            };

            // The entry ments start without a wait, so they can still be playing while the loop
            // waits for the first play click.
            this.PlayMents(this.GetMents(parameter, mentRes.mw_srv_enter_list));
            
            // One pass of this loop is one round: play the examples, record the learner, score,
            // save and give feedback. Handlers end it by changing status.
            while (status == Status.RUN)
            {
                // Once the repeat count reaches the maximum, no new round starts. The loop just
                // yields each frame until Next, exit or logout changes status.
                if (scoreInfo.GetRepeatCount() < scoreInfo.GetMaxRepeatCount())
                {
                    // -1 marks "no score yet" for this round.
                    var score = -1.0f;
                    this.uiMgr.progress.SetStarCount(scoreInfo.GetRepeatCount());
                    
                    AudioController.Play("acti_click");

                    // The click only flips the toggle; the wait loop below is what reacts to it.
                    this.uiMgr.playSound.onClick = (UIWordBookPlaySound.Click _click) =>
                    {
                        AudioController.Play("next");
                        switch (_click)
                        {
                            case UIWordBookPlaySound.Click.PLAY_SOUND:
                                this.uiMgr.playSound.playSoundBtn.isOn = true;
                                break;
                        }
                    };
                    // Leaves either on the play click or when a handler has changed status in the
                    // meantime.
                    while (!this.uiMgr.playSound.playSoundBtn.isOn)
                    {
                        if (status != Status.RUN)
                        {
                            break;
                        }
                        yield return null;
                    }
                    // Cleared so further clicks cannot flip the toggle during playback. The
                    // continue below goes straight to the while condition, which now fails and
                    // ends the loop.
                    this.uiMgr.playSound.onClick = null;
                    if (status != Status.RUN)
                    {
                        continue;
                    }

                    //--
                    dirCount++;
                    // The play-start ments must finish before the examples play; their callback
                    // stops the ments before releasing the wait.
                    this.PlayMents(this.GetMents(parameter, mentRes.mw_srv_play_start_list), () =>
                    {
                        this.StopMents();
                        dirCount--;
                    });
                    //--
                    while (dirCount != 0)
                    {
                        yield return null;
                    }

                    // During playback the speech-speed timer runs and speed changes are disabled.
                    // This keeps _speechSpeed fixed while the examples play.
                    this.uiMgr.staffRecord.graph.playBtn.isOn = true;
                    this.uiMgr.topMenu.PlaySpeechSpeedTimer();
                    this.uiMgr.topMenu.SetEnableSetSpeechSpeed(false);
                    // Each of the four slots owns a quarter of every progress bar: 1 / 4 = 0.25.
                    var playStepRatio = 1.0f / audioClips.Count;
                    var totalPlayProgressRate = 0.0f;
                    for (int playIndex = 0; playIndex < audioClips.Count; playIndex++)
                    {
                        var audioClip = audioClips[playIndex];
                        if (audioClip != null)
                        {
                            this.audioMgr.PlayVoice(audioClip, this._speechSpeed);
                            var progress = 0.0f;
                            // Slots are timed for at least one second, so a 0.6 s clip still holds
                            // its slot for 1.0 time units.
                            var maxTime = (audioClip.length > 1.0f) ? audioClip.length : 1.0f;
                            var curTime = 0.0f;
                            while (curTime <= maxTime)
                            {
                                // Progress is the slot's start plus its fraction of the quarter.
                                // For example, in slot 2 halfway through, 0.5 + 0.5 × 0.25 =
                                // 0.625.
                                progress = (curTime / maxTime) * playStepRatio;
                                this.uiMgr.staffRecord.graph.playSoundGraph.SetProgress(totalPlayProgressRate + progress);
                                this.uiMgr.staffRecord.graph.word.SetProgress(totalPlayProgressRate + progress);
                                this.uiMgr.staffRecord.staff.word.SetProgress(totalPlayProgressRate + progress);
                                this.uiMgr.staffRecord.staff.translation.SetProgress(totalPlayProgressRate + progress);
                                // Time advances at the chosen speed, so a 2.4 s clip at 1.2 sweeps
                                // its quarter in about 2.4 / 1.2 = 2.0 real seconds.
                                curTime += Time.deltaTime * this._speechSpeed;
                                yield return null;
                            }
                            // The voice is stopped when the sweep ends, even if audio is still
                            // playing.
                            this.audioMgr.StopPlayVoice();
                        }
                        // This also runs for null slots, so an empty slot is skipped instantly
                        // while the later slots stay in their own quarters.
                        totalPlayProgressRate += playStepRatio;
                    }
                    // After playback, speed changes are allowed again, the displays are reset, and
                    // the play button is swapped for the record button.
                    this.uiMgr.topMenu.SetEnableSetSpeechSpeed(true);
                    this.uiMgr.topMenu.StopSpeechSpeedTimer();
                    this.uiMgr.staffRecord.graph.playSoundGraph.SetProgress(0.0f);
                    this.uiMgr.staffRecord.graph.word.SetProgress(0.0f);
                    this.uiMgr.staffRecord.staff.word.SetProgress(0.0f);
                    this.uiMgr.staffRecord.staff.translation.SetProgress(0.0f);
                    this.uiMgr.staffRecord.graph.playBtn.isOn = false;
                    this.uiMgr.playSound.playSoundBtn.isOn = false;
                    this.uiMgr.playSound.Hide();
                    this.uiMgr.recordSound.Show();

                    AudioController.Play("acti_click");

                    // Same click-to-toggle pattern as the play step, now waiting for the record
                    // click.
                    this.uiMgr.recordSound.onClick = (UIWordBookRecordSound.Click _click) =>
                    {
                        AudioController.Play("next");
                        switch (_click)
                        {
                            case UIWordBookRecordSound.Click.RECORD_SOUND:
                                this.uiMgr.recordSound.recordSoundBtn.isOn = true;
                                break;

                        }
                    };
                    // Leaves on the record click or when status changes; the continue below then
                    // ends the loop.
                    while (!this.uiMgr.recordSound.recordSoundBtn.isOn)
                    {
                        if (status != Status.RUN)
                        {
                            break;
                        }
                        yield return null;
                    }
                    this.uiMgr.recordSound.onClick = null;
                    if (status != Status.RUN)
                    {
                        continue;
                    }

                    //--
                    dirCount++;
                    // Recording starts only after the record-start ments finish, so the prompt
                    // does not end up in the recording.
                    this.PlayMents(this.GetMents(parameter, mentRes.mw_srv_rec_start_list), () =>
                    {
                        this.StopMents();
                        dirCount--;
                    });
                    //--
                    while (dirCount != 0)
                    {
                        yield return null;
                    }

                    // The spectrum analyzer is built fresh for each recording pass and cleared
                    // after it.
                    this.uiMgr.staffRecord.graph.recordBtn.isOn = true;
                    this.uiMgr.topMenu.SetEnableSetSpeechSpeed(false);
                    this.uiMgr.staffRecord.graph.recordSoundGraph.BuildSpectrumAnalyzer();
                    {
                        playStepRatio = 1.0f / audioClips.Count;
                        totalPlayProgressRate = 0.0f;
                        // One recording spans the whole pass. It runs from here until
                        // StopRecordVoice, while the slots below only time the progress display.
                        this.audioMgr.RecordVoice(10);
                        //--
                        Debug.Log("SceneWordBook.Sequence_MainWordStaffRecordView.4  audioClips.Count: " + audioClips.Count);
                        for (int playIndex = 0; playIndex < audioClips.Count; playIndex++)
                        {
                            var audioClip = audioClips[playIndex];
                            if (audioClip != null)
                            {
                                var progress = 0.0f;
                                // Each filled slot gives the learner at least
                                // AudioMgr.RECORD_MIN_SECOND_IN_Multi, or the example clip's
                                // length if that is longer.
                                var maxTime = (System.Math.Max(AudioMgr.RECORD_MIN_SECOND_IN_Multi, audioClip.length));
                                var curTime = 0.0f;
                                while (curTime <= maxTime)
                                {
                                    progress = (curTime / maxTime) * playStepRatio;
                                    this.uiMgr.staffRecord.graph.recordSoundGraph.SetProgress(totalPlayProgressRate + progress);
                                    this.uiMgr.staffRecord.graph.word.SetProgress(totalPlayProgressRate + progress);
                                    this.uiMgr.staffRecord.staff.word.SetProgress(totalPlayProgressRate + progress);
                                    this.uiMgr.staffRecord.staff.translation.SetProgress(totalPlayProgressRate + progress);
                                    // The same speed scaling as playback applies, so a faster
                                    // speed also shortens the recording window.
                                    curTime += Time.deltaTime * this._speechSpeed;

                                    // The spectrum is refreshed once per frame from audioMgr.voice
                                    // while the slot runs.
                                    this.uiMgr.staffRecord.graph.recordSoundGraph.RefreshSpectrumAnalyzer(this.audioMgr.voice);
                                    yield return null;
                                }
                            }
                            else
                            {
                                // An empty slot gets a single refresh and no frame wait before
                                // moving on to the next quarter.
                                this.uiMgr.staffRecord.graph.recordSoundGraph.RefreshSpectrumAnalyzer(this.audioMgr.voice);
                            }
                            totalPlayProgressRate += playStepRatio;
                        }
                        this.audioMgr.StopRecordVoice();
                        this.uiMgr.staffRecord.graph.recordSoundGraph.ClearSpectrumAudioInfo();
                    }
                    // The record button is hidden and the play button shown again, so a repeated
                    // round starts from the play step.
                    this.uiMgr.topMenu.SetEnableSetSpeechSpeed(true);
                    this.uiMgr.staffRecord.graph.recordSoundGraph.SetProgress(0.0f);
                    this.uiMgr.staffRecord.graph.word.SetProgress(0.0f);
                    this.uiMgr.staffRecord.staff.word.SetProgress(0.0f);
                    this.uiMgr.staffRecord.staff.translation.SetProgress(0.0f);
                    this.uiMgr.staffRecord.graph.recordBtn.isOn = false;
                    this.uiMgr.recordSound.recordSoundBtn.isOn = false;
                    this.uiMgr.playSound.Show();
                    this.uiMgr.recordSound.Hide();

                    // The score stays -1 when no recording clip exists. The score >= 0 check below
                    // then skips all bookkeeping, and the round repeats without counting.
                    score = -1.0f;
                    {
                        var recordAudioClip = this.audioMgr.GetRecordAudioClip();
                        if (recordAudioClip != null)
                        {
                            // Silence is trimmed with the 0.0001f threshold, then 0.1 s of silence
                            // is attached. The result is what the wave graph shows and what is
                            // replayed.
                            recordAudioClip = SaveWav.TrimSilenceNoAbsolute(recordAudioClip, 0.0001f);
                            recordAudioClip = SaveWav.AttachSilence(recordAudioClip, 0.1f);


                            // maxIndex is one past the last filled graph letter. For example,
                            // letters [L, L, null, null] give 2; all null gives 0; the result is
                            // capped at 4.
                            var maxIndex = 0;
                            {
                                var letters = this.uiMgr.staffRecord.graph.word.GetLetters();
                                for (int l = letters.Count; l > 0; l--)
                                {
                                    if (letters[l - 1] != null)
                                    {
                                        maxIndex = l;
                                        break;
                                    }
                                }
                                maxIndex = maxIndex > 4 ? 4 : maxIndex;
                            }

                            // The wave graph gets the trimmed clip, the number of filled slots and
                            // the fixed slot count of four.
                            this.uiMgr.staffRecord.graph.recordSoundGraph.BuildWaveAudioInfo(recordAudioClip, maxIndex, 4);

                            string recordWord = string.Empty;

                            // The expected text joins the non-empty words, each followed by a
                            // space. For example, ["cat", "hat", null, null] gives "cat hat ".
                            foreach (var word in words)
                            {
                                if (!string.IsNullOrEmpty(word))
                                {
                                    recordWord += word + " ";
                                }
                            }

                            var recordFileName = App.Inst.dataMgr.userId + "_" + System.DateTime.Now.ToString("yyyyMMddHHmmss") + ".wav";

                            Debug.Log("SceneWordBook.Sequence_MainWordStaffRecordView.5  recordAudioClip: " + recordAudioClip?.ToString() + "  recordFileName: " + recordFileName);

                            AudioClip recordAudioClip2 = SaveWav.AttachSilence(recordAudioClip, 0f);

                            bool t_isSpeechRecognizeDone = false;
                            string t_recognizedTxt = "";

                            // Recognition reports its result through the callback. The flag below
                            // holds the coroutine until that callback has run.
                            App.Inst.speechRecognizeMgr.StartProcessing(recordAudioClip2, resTxt =>
                            {
                                t_isSpeechRecognizeDone = true;
                                t_recognizedTxt = resTxt;
                            });

                            while (t_isSpeechRecognizeDone == false)
                            {
                                yield return null;
                            }

                            // The expected words and the recognized text go to
                            // VoiceMaxMatchAnalysis; its totalScore becomes this round's score.
                            AI.VoiceLog vl = AI.SpeechRecognitionAnalysis.VoiceMaxMatchAnalysis(recordWord, t_recognizedTxt);

                            score = vl.totalScore;

                            Debug.Log("SceneWordBook.Sequence_MainWordStaffRecordView.2.1  recognized  t_recognizedTxt: " + t_recognizedTxt + "  score: " + vl.totalScore + "  recordWord: " + recordWord + "  t_recognizedTxt: " + t_recognizedTxt);
                        }

                        if (recordAudioClip != null)
                        {
                            // The learner hears the trimmed recording. It is timed like the
                            // examples, with a one-second floor and speed scaling.
                            this.audioMgr.PlayVoice(recordAudioClip, this._speechSpeed);
                            var maxTime = (recordAudioClip.length > 1.0f) ? recordAudioClip.length : 1.0f;
                            var curTime = 0.0f;
                            while (curTime <= maxTime)
                            {
                                curTime += Time.deltaTime * this._speechSpeed;
                                yield return null;
                            }
                            this.audioMgr.StopPlayVoice();
                        }

                        // Each grade first hides the message box and then shows it in EVALUATE
                        // mode with that grade; any grade other than S, A, B or C shows F. The
                        // counter waits for the show callback.
                        switch (App.Inst.dataMgr.CalculateScoreGrade(score))
                        {
                            case GradeType.S:
                                {
                                    dirCount++;
                                    this.uiMgr.msgBox.Hide(() =>
                                    {
                                        this.uiMgr.msgBox.Show(UIWordBookMsgBox.Mode.EVALUATE, UIWordBookMsgBox.Grade.S, () =>
                                        {
                                            dirCount--;
                                        });
                                    });
                                    //--
                                    while (dirCount != 0)
                                    {
                                        yield return null;
                                    }
                                }
                                break;
                            case GradeType.A:
                                {
                                    dirCount++;
                                    this.uiMgr.msgBox.Hide(() =>
                                    {
                                        this.uiMgr.msgBox.Show(UIWordBookMsgBox.Mode.EVALUATE, UIWordBookMsgBox.Grade.A, () =>
                                        {
                                            dirCount--;
                                        });
                                    });
                                    //--
                                    while (dirCount != 0)
                                    {
                                        yield return null;
                                    }
                                }
                                break;
                            case GradeType.B:
                                {
                                    dirCount++;
                                    this.uiMgr.msgBox.Hide(() =>
                                    {
                                        this.uiMgr.msgBox.Show(UIWordBookMsgBox.Mode.EVALUATE, UIWordBookMsgBox.Grade.B, () =>
                                        {
                                            dirCount--;
                                        });
                                    });
                                    //--
                                    while (dirCount != 0)
                                    {
                                        yield return null;
                                    }
                                }
                                break;
                            case GradeType.C:
                                {
                                    dirCount++;
                                    this.uiMgr.msgBox.Hide(() =>
                                    {
                                        this.uiMgr.msgBox.Show(UIWordBookMsgBox.Mode.EVALUATE, UIWordBookMsgBox.Grade.C, () =>
                                        {
                                            dirCount--;
                                        });
                                    });
                                    //--
                                    while (dirCount != 0)
                                    {
                                        yield return null;
                                    }
                                }
                                break;
                            default:
                                {
                                    dirCount++;
                                    this.uiMgr.msgBox.Hide(() =>
                                    {
                                        this.uiMgr.msgBox.Show(UIWordBookMsgBox.Mode.EVALUATE, UIWordBookMsgBox.Grade.F, () =>
                                        {
                                            dirCount--;
                                        });
                                    });
                                    //--
                                    while (dirCount != 0)
                                    {
                                        yield return null;
                                    }
                                }
                                break;
                        }
                        // The grade stays on screen for about one second. The wait is cut short if
                        // a handler changes status.
                        var waitTime = 1.0f;
                        while (waitTime > 0.0f)
                        {
                            if (status != Status.RUN)
                            {
                                break;
                            }
                            waitTime -= Time.deltaTime;
                            yield return null;
                        }
                        // Wave graph cleared, and the message box goes back to LISTEN_AND_SAY
                        // before the bookkeeping.
                        this.uiMgr.staffRecord.graph.recordSoundGraph.ClearWaveAudioInfo();
                        dirCount++;
                        this.uiMgr.msgBox.Hide(() =>
                        {
                            this.uiMgr.msgBox.Show(UIWordBookMsgBox.Mode.LISTEN_AND_SAY, UIWordBookMsgBox.Grade.INVALID, () =>
                            {
                                dirCount--;
                            });
                        });
                        //--
                        while (dirCount != 0)
                        {
                            yield return null;
                        }

                        // Only a real score counts. The repeat count goes up, the score is added,
                        // and the stored score info is updated.
                        if (score >= 0.0f)
                        {
                            scoreInfo.SetRepeatCount(scoreInfo.GetRepeatCount() + 1);
                            // A negative stored score is treated as 0 before adding. For example,
                            // stored -1 plus 90 gives 90, and stored 80 plus 90 gives 170.
                            scoreInfo.SetEvaluateScore(Mathf.Max(0f, scoreInfo.GetEvaluateScore()) + score);
                            App.Inst.dataMgr.SetScoreInfo(scoreKey, scoreInfo);
                            this.uiMgr.progress.SetStarCount(scoreInfo.GetRepeatCount());

                            // The local star total is raised and animated before any save. It goes
                            // to the server only later, after the feedback ments.
                            var gainStarCount = App.Inst.dataMgr.CalculateScoreGainStar(score);
                            if (0 < gainStarCount)
                            {
                                App.Inst.dataMgr.SetStarCount(App.Inst.dataMgr.starCount + gainStarCount);
                                dirCount++;
                                this.uiMgr.topMenu.SetStarCount(App.Inst.dataMgr.starCount, false, () =>
                                {
                                    dirCount--;
                                });
                                while (dirCount != 0)
                                {
                                    yield return null;
                                }
                            }

                            // The score save must finish before feedback; its result decides
                            // whether the screen goes on or goes to the title.
                            var reqIsSuccess = false;
                            dirCount++;
                            StartCoroutine(this.SaveData(scoreKey, scoreInfo, (_isSuccess) =>
                            {
                                dirCount--;
                                reqIsSuccess = _isSuccess;
                            }));
                            //--
                            while (dirCount != 0)
                            {
                                yield return null;
                            }

                            // The grade feedback ments play only after a successful score save.
                            if (reqIsSuccess)
                            {
                                dirCount++;
                                this.PlayMents(this.GetFeedbackGradeMents(parameter, App.Inst.dataMgr.CalculateScoreGrade(score)), () =>
                                {
                                    dirCount--;
                                });
                                //--
                                while (dirCount != 0)
                                {
                                    yield return null;
                                }

                                // Stars earned this round are saved here. A failure sets
                                // reqIsSuccess to false, which the next check turns into
                                // FINISH_GO_TO_TITLE.
                                if (0 < gainStarCount)
                                {
                                    reqIsSuccess = false;
                                    dirCount++;
                                    StartCoroutine(this.SaveStarCount(App.Inst.dataMgr.starCount, (_isSuccess) =>
                                    {
                                        dirCount--;
                                        reqIsSuccess = _isSuccess;
                                    }));
                                    //--
                                    while (dirCount != 0)
                                    {
                                        yield return null;
                                    }
                                    Debug.Log("SceneWordBook.Sequence_MainWordStaffRecordView.12.1  reqIsSuccess: " + reqIsSuccess);
                                }
                            }
                            // With no stars earned and a successful score save, reqIsSuccess stays
                            // true from the first request.
                            if (reqIsSuccess)
                            {
                                // Milestone feedback by counted rounds: one and two star ments at
                                // 1 and 2. At 3 the play button is hidden and Next is shown; other
                                // counts add nothing.
                                switch (scoreInfo.GetRepeatCount())
                                {
                                    case 1:
                                        {
                                            dirCount++;
                                            this.PlayMents(this.GetMents(parameter, mentRes.mw_srv_1_star_list), () =>
                                            {
                                                dirCount--;
                                            });
                                            //--
                                            while (dirCount != 0)
                                            {
                                                yield return null;
                                            }
                                        }
                                        break;
                                    case 2:
                                        {
                                            dirCount++;
                                            this.PlayMents(this.GetMents(parameter, mentRes.mw_srv_2_star_list), () =>
                                            {
                                                dirCount--;
                                            });
                                            //--
                                            while (dirCount != 0)
                                            {
                                                yield return null;
                                            }
                                        }
                                        break;
                                    case 3:
                                        {
                                            this.uiMgr.playSound.Hide();

                                            dirCount++;
                                            this.uiMgr.next.Show(() =>
                                            {
                                                dirCount--;
                                            });

                                            //--
                                            while (dirCount != 0)
                                            {
                                                yield return null;
                                            }
                                            // The Next toggle starts off; its handler turns it on
                                            // when clicked.
                                            this.uiMgr.next.nextBtn.isOn = false;

                                            dirCount++;
                                            this.PlayMents(this.GetMents(parameter, mentRes.mw_srv_3_star_list), () =>
                                            {
                                                dirCount--;
                                            });
                                            //--
                                            while (dirCount != 0)
                                            {
                                                yield return null;
                                            }
                                        }
                                        break;
                                }
                            }
                            else
                            {
                                // Any failed save ends the screen with FINISH_GO_TO_TITLE.
                                status = Status.FINISH_GO_TO_TITLE;
                            }
                        }
                    }
                }

                //--
                yield return null;
            }
            // Any ment still playing is stopped before teardown.
            this.StopMents();

            // States UnRegister
            this.uiMgr.staffRecord.graph.onClick = null;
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

            // Hide Frame
            dirCount++;
            // The fader covers the screen first, so hiding the widgets below is not seen.
            App.Inst.uiCommonMgr.fader.Show(() =>
            {
                dirCount--;
            });
            //--
            while (dirCount != 0)
            {
                yield return null;
            }
            // The staff-record view is cleared before it is hidden, ready for its next Show.
            this.uiMgr.staffRecord.Clear();
            this.uiMgr.staffRecord.staff.Hide();
            this.uiMgr.staffRecord.graph.Hide();
            this.uiMgr.staffRecord.Hide();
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

            // Assets loaded at the start are released before the caller learns the outcome.
            parameter.Unload();
            onResult?.Invoke(status);
        }
    }
}
