/*
 * Runs one word-book staff-play step as a coroutine. It loads the step's image and voice assets,
 * lays out the picture, the pitched word letters and the translation, then lets the learner replay
 * the example audio until the score's repeat limit is reached. Each replay adds one to the repeat
 * count and to the global star count, saves both, and plays a ment chosen by the new count; at
 * three the Next button appears. The UI handlers installed here all share one local status, and
 * the main loop ends when any of them moves it off RUN; then the handlers are cleared, the screen
 * fades out, the assets are unloaded and onResult receives that status. A local dirCount counter
 * tracks running animations and ments so that each stage can wait for them.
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
        /// onResult is invoked on both exit paths: once after a failed load, and once at the end
        /// with the status that stopped the main loop. scoreInfo is changed in place and written
        /// back under scoreKey after every replay.
        /// </summary>
        IEnumerator Sequence_BookStaffPlayView(DataMgr.Book_StaffPlayViewParameter parameter, String scoreKey, DataMgr.ScoreInfo scoreInfo, Action<SceneBase.Status> onResult)
        {
            Debug.Log("SceneWordBook.Sequence_BookStaffPlayView.0  parameter: " + parameter + "  GetRepeatCount: " + scoreInfo.GetRepeatCount());
            // Ment table row whose lists (enter, play start, one-, two- and three-star) pick what
            // PlayMents says at each stage.
            var mentRes = App.Inst.tableMgr.Find<MentResDataTable>().Find();
            // Count of animations or ments still running. Each one adds 1 before it starts, and
            // its completion callback subtracts 1. The "while (dirCount != 0) yield" loops then
            // block until all of them have called back.
            var dirCount = 0;
            // Shared with every handler closure below. Any value other than RUN ends the main loop
            // and becomes the result.
            var status = SceneBase.Status.RUN;
            yield return StartCoroutine(parameter.Load
            (
                _imageAB, _voiceAB
                , (Boolean _isSuccess) =>
                {
                    // FINISH_GO_TO_NEXT is only a success marker here. It is checked right after
                    // the load and reset to RUN before the step starts.
                    status = _isSuccess ? SceneBase.Status.FINISH_GO_TO_NEXT : SceneBase.Status.FINISH_GO_TO_TITLE;
                }
            ));
            if (status != SceneBase.Status.FINISH_GO_TO_NEXT)
            {
                // A failed load reports FINISH_GO_TO_TITLE and ends without showing or unloading
                // anything.
                onResult?.Invoke(status);
                yield break;
            }
            status = SceneBase.Status.RUN;

            // Starts with every shared menu and the message box closed, so nothing opened earlier
            // sits over the step.
            App.Inst.uiCommonMgr.menuMain.Hide();
            App.Inst.uiCommonMgr.menuAbout.Hide();
            App.Inst.uiCommonMgr.menuVolume.Hide();
            App.Inst.uiCommonMgr.menuMessage.Hide();
            App.Inst.uiCommonMgr.menuMessageDetail.Hide();
            App.Inst.uiCommonMgr.messageBox.Hide();

            uiMgr.bg.Show();
            uiMgr.msgBox.Show(UIWordBookMsgBox.Mode.LISTEN_AND_SAY, UIWordBookMsgBox.Grade.INVALID);
            uiMgr.zalreRio.Show();
            uiMgr.topMenu.Show();
            uiMgr.progress.Show();
            uiMgr.playSound.Show();
            uiMgr.recordSound.Hide();
            uiMgr.next.Hide();
            // Nested entry animation: the container shows first, then its completion callback
            // starts the picture and staff animations. The callback subtracts 1 and adds 1 again
            // with no yield in between, so the wait loop never sees zero until both inner
            // animations have finished.
            dirCount += 1;
            this.uiMgr.staffPlaySubWordBook.Show
            (
                () =>
                {
                    dirCount -= 1;

                    dirCount += 1;
                    this.uiMgr.staffPlaySubWordBook.picture.Show
                    (
                        () =>
                        {
                            dirCount -= 1;
                        }
                    );

                    dirCount += 1;
                    this.uiMgr.staffPlaySubWordBook.staff.Show
                    (
                        () =>
                        {
                            dirCount -= 1;
                        }
                    );
                }
            );
            // Waits for the container, picture and staff entry animations before filling in
            // content.
            while (dirCount != 0)
            {
                yield return null;
            }

            uiMgr.topMenu.SetUnitTitleAndCCDisplayName(parameter.unitResData.GetTitle(), parameter.bookCCResData.GetBookDisplayName());
            uiMgr.topMenu.SetStarCount(App.Inst.dataMgr.starCount, true, null);
            uiMgr.topMenu.SetEnableSetSpeechSpeed(true);
            // The top menu display and _speechSpeed are both set to 1.0 so the shown speed matches
            // what playback uses.
            uiMgr.topMenu.SetSpeechSpeed(UIWordBookTopMenu.SpeechSpeedType._1_0);
            _speechSpeed = 1.0f;
            uiMgr.progress.SetMode(UIWordBookProgress.Mode.THREE);
            uiMgr.progress.SetStarCount(scoreInfo.GetRepeatCount());
            // Both buttons start off. Their isOn flags act as the "playing" and "recording" locks
            // checked by the handlers below.
            uiMgr.playSound.playSoundBtn.isOn = false;
            uiMgr.recordSound.recordSoundBtn.isOn = false;

            var words = parameter.bookRes.GetExampleWords();
            var pitches = parameter.bookRes.GetExamplePitches();
            var translations = parameter.bookRes.GetExampleTranslations();

            var sound = parameter.bookRes.GetExampleAudio();

            // Each word gets two trailing spaces as a gap between words on the staff. The words
            // list and pitches are passed to CreateLetters together.
            var _words = new List<String>();
            foreach (var _word in words)
            {
                _words.Add(_word + "  ");
            }

            String _translation = String.Empty;
            foreach (var _translationItem in translations)
            {
                _translation += _translationItem;
            }
            _translation = _translation.Trim();

            Debug.Log("SceneWordBook.Sequence_BookStaffPlayView.0.1  img: " + parameter.bookRes.GetExampleImage() + "  sound: " + parameter.bookRes.GetExampleAudio());

            // Picture and letters are filled in while the fader still covers the screen, so they
            // are ready when it lifts.
            uiMgr.staffPlaySubWordBook.picture.pictureImage.SetPicture(parameter.FindSprite(parameter.bookRes.GetExampleImage()));
            uiMgr.staffPlaySubWordBook.staff.word.CreateLetters(_words, pitches);
            uiMgr.staffPlaySubWordBook.staff.translation.CreateLetters(_translation);

            dirCount += 1;
            // Lifts the fader to reveal the scene, then waits for it to finish before the picture
            // image animates in.
            App.Inst.uiCommonMgr.fader.Hide
            (
                () =>
                {
                    dirCount -= 1;
                }
            );
            while (dirCount != 0)
            {
                yield return null;
            }

            dirCount += 1;
            uiMgr.staffPlaySubWordBook.picture.pictureImage.Show
            (
                () =>
                {
                    dirCount -= 1;
                }
            );
            while (dirCount != 0)
            {
                yield return null;
            }

            // Main menu handler. About, Volume and Message open their submenus over it. Log out
            // and Quit open the shared message box with an id that the message-box handler checks.
            // Close hides only the main menu.
            App.Inst.uiCommonMgr.menuMain.onClick = (UIMenuMain.Click _click) =>
            {
                AudioController.Play("acti_click");
                switch (_click)
                {
                case UIMenuMain.Click.ABOUT:
                    App.Inst.uiCommonMgr.menuAbout.Show
                    (
                        () =>
                        {
                        }
                    );
                    break;
                case UIMenuMain.Click.VOLUME:
                    App.Inst.uiCommonMgr.menuVolume.Show
                    (
                        () =>
                        {
                        }
                    );
                    break;
                case UIMenuMain.Click.MESSAGE:
                    App.Inst.uiCommonMgr.menuMessage.Show
                    (
                        () =>
                        {
                        }
                    );
                    break;
                case UIMenuMain.Click.LOG_OUT:
                    AudioController.Play("haksubeul");
                    // The "LOG_OUT" id must match the string compared in messageBox.onClick,
                    // because the id is how the YES branch tells the two confirmations apart.
                    App.Inst.uiCommonMgr.messageBox.SetMessage("LOG_OUT", "지금 로그아웃을 하시면\n다시 시작하셔야 합니다.", "로그아웃 하시겠습니까?");
                    App.Inst.uiCommonMgr.messageBox.Show
                    (
                        () =>
                        {
                        }
                    );
                    break;
                case UIMenuMain.Click.QUIT:
                    App.Inst.uiCommonMgr.messageBox.SetMessage("QUIT", "지금 종료하시면\n다시 시작하셔야 합니다.", "종료하시겠습니까?");
                    App.Inst.uiCommonMgr.messageBox.Show
                    (
                        () =>
                        {
                        }
                    );
                    break;
                case UIMenuMain.Click.CLOSE:
                    App.Inst.uiCommonMgr.menuMain.Hide
                    (
                        () =>
                        {
                        }
                    );
                    break;
                default:
                    {
                    }
                    break;
                }
            };

            // In submenus, BACK closes only the submenu and returns to the main menu. CLOSE also
            // hides the main menu, so the learner lands back on the step.
            App.Inst.uiCommonMgr.menuAbout.onClick = (UIMenuAbout.Click _click) =>
            {
                AudioController.Play("acti_click");
                switch (_click)
                {
                case UIMenuAbout.Click.BACK:
                    App.Inst.uiCommonMgr.menuAbout.Hide
                    (
                        () =>
                        {
                        }
                    );
                    break;
                case UIMenuAbout.Click.CLOSE:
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
                    break;
                default:
                    {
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
                    App.Inst.uiCommonMgr.menuVolume.Hide
                    (
                        () =>
                        {
                        }
                    );
                    break;
                case UIMenuVolume.Click.CLOSE:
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
                    break;
                default:
                    {
                    }
                    break;
                }
            };
            // Volume changes need no action in this step, so the callback is empty.
            App.Inst.uiCommonMgr.menuVolume.onVolume = (Single _volume) =>
            {
            };

            App.Inst.uiCommonMgr.menuMessage.onClick = (UIMenuMessage.Click _click, UIMenuMessageItem _item) =>
            {
                AudioController.Play("acti_click");
                switch (_click)
                {
                case UIMenuMessage.Click.BACK:
                    App.Inst.uiCommonMgr.menuMessage.Hide
                    (
                        () =>
                        {
                        }
                    );
                    break;
                case UIMenuMessage.Click.CLOSE:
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
                    break;
                case UIMenuMessage.Click.DETAIL:
                    // Copies the tapped item's date, title and detail into the detail view before
                    // showing it.
                    App.Inst.uiCommonMgr.menuMessageDetail.SetMessage(_item.date, _item.title, _item.detail);
                    App.Inst.uiCommonMgr.menuMessageDetail.Show
                    (
                        () =>
                        {
                        }
                    );
                    break;
                default:
                    {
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
                    App.Inst.uiCommonMgr.menuMessageDetail.Hide
                    (
                        () =>
                        {
                        }
                    );
                    break;
                case UIMenuMessageDetail.Click.CLOSE:
                    // CLOSE from the detail view unwinds all three levels at once: main menu,
                    // message list and detail.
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
                    break;
                default:
                    {
                    }
                    break;
                }
            };

            // Confirmation box handler. YES on "LOG_OUT" sets FINISH_GO_TO_TITLE only after the
            // box has finished hiding, so the main loop ends after that animation. YES on "QUIT"
            // exits the app at once. YES with any other id, or a null or empty id, just closes the
            // box and the main menu. NO closes only the box.
            App.Inst.uiCommonMgr.messageBox.onClick = (UIMessageBox.Click _msgClick, String _id) =>
            {
                AudioController.Play("acti_click");
                switch (_msgClick)
                {
                case UIMessageBox.Click.YES:
                    if (!String.IsNullOrEmpty(_id) && _id.Equals("LOG_OUT"))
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
                                status = SceneBase.Status.FINISH_GO_TO_TITLE;
                            }
                        );
                    }
                    else if (!String.IsNullOrEmpty(_id) && _id.Equals("QUIT"))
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
                    break;
                case UIMessageBox.Click.NO:
                    App.Inst.uiCommonMgr.messageBox.Hide
                    (
                        () =>
                        {
                        }
                    );
                    break;
                default:
                    {
                    }
                    break;
                }
            };

            // EXIT, CURRICULUM and MENU are ignored while the record button is on. The speed
            // buttons change _speechSpeed at any time, but the top menu disables speed changes
            // while audio plays.
            uiMgr.topMenu.onClick = (UIWordBookTopMenu.Click _click) =>
            {
                AudioController.Play("acti_click");
                switch (_click)
                {
                case UIWordBookTopMenu.Click.EXIT:
                    if (!uiMgr.recordSound.recordSoundBtn.isOn)
                    {
                        // Setting status here makes the main loop stop at its next check,
                        // including inside the wait for the play button.
                        status = SceneBase.Status.FINISH_GO_TO_LOBBY;
                    }
                    break;
                case UIWordBookTopMenu.Click.CURRICULUM:
                    if (!uiMgr.recordSound.recordSoundBtn.isOn)
                    {
                        status = SceneBase.Status.FINISH_GO_TO_LOBBY_CURRICULUM;
                    }
                    break;
                case UIWordBookTopMenu.Click.MENU:
                    if (!uiMgr.recordSound.recordSoundBtn.isOn)
                    {
                        App.Inst.uiCommonMgr.menuMain.Show
                        (
                            () =>
                            {
                            }
                        );
                    }
                    break;
                case UIWordBookTopMenu.Click.SPEECH_SPEED_0_8:
                    _speechSpeed = 0.8f;
                    break;
                case UIWordBookTopMenu.Click.SPEECH_SPEED_1_0:
                    _speechSpeed = 1.0f;
                    break;
                case UIWordBookTopMenu.Click.SPEECH_SPEED_1_2:
                    _speechSpeed = 1.2f;
                    break;
                default:
                    {
                    }
                    break;
                }
            };
            // Only TICK has an effect: it plays a tick sound while the top menu's speech-speed
            // timer runs during playback.
            uiMgr.topMenu.onSpeechSpeedTimer = (UIWordBookTopMenu.SpeechSpeedTimerStatus _speechSpeedTimerStatus) =>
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
                default:
                    {
                    }
                    break;
                }
            };

            // No play handler is set until the main loop installs one for each replay. The record
            // button has no handler in this step.
            uiMgr.playSound.onClick = null;

            uiMgr.recordSound.onClick = null;

            // Next sets FINISH_GO_TO_NEXT, which ends the main loop. The button is shown only
            // after the third replay.
            uiMgr.next.onClick = (UIWordBookNext.Click _click) =>
            {
                AudioController.Play("acti_click");
                switch (_click)
                {
                case UIWordBookNext.Click.NEXT:
                    uiMgr.next.nextBtn.isOn = true;
                    status = SceneBase.Status.FINISH_GO_TO_NEXT;
                    break;
                default:
                    {
                    }
                    break;
                }
            };

            // Tapping a letter opens a vocabulary popup, but only when neither the play nor the
            // record button is on. The popup resolves audio names through the step's loaded clips.
            uiMgr.staffPlaySubWordBook.staff.word.onClick = (UIWordBookStaffPlayStaffLetter _letterItem) =>
            {
                if (!uiMgr.playSound.playSoundBtn.isOn && !uiMgr.recordSound.recordSoundBtn.isOn)
                {
                    // The letter text is trimmed before the "wrd_" prefix is added, so a padded
                    // entry such as "cat  " is looked up as "wrd_cat". A null result means no
                    // popup.
                    var voca = App.Inst.tableMgr.Find<LetterResDataTable>().Find($"wrd_{_letterItem.GetLetter().Trim()}");
                    if (voca != null)
                    {
                        StartCoroutine(VocaPopUp((String _audioName)=>
                        {
                            return parameter.FindAudioClip(_audioName);
                        }, voca));
                    }
                }
            };

            // The entry ment starts without a completion callback, so the loop begins while it is
            // still playing.
            PlayMents(GetMents(parameter, mentRes.bk_spv_enter_list));
            // Each pass handles one replay. Once the repeat count reaches the maximum, the inner
            // block is skipped and the loop only yields each frame until a handler changes status.
            while (status == SceneBase.Status.RUN)
            {
                if (scoreInfo.GetRepeatCount() < scoreInfo.GetMaxRepeatCount())
                {
                    uiMgr.progress.SetStarCount(scoreInfo.GetRepeatCount());

                    AudioController.Play("acti_click");
                    // The handler is installed only for the wait below. Tapping play turns the
                    // button on, which both releases the wait and marks playback as active for the
                    // other handlers.
                    uiMgr.playSound.onClick = (UIWordBookPlaySound.Click _click) =>
                    {
                        AudioController.Play("next");
                        switch (_click)
                        {
                        case UIWordBookPlaySound.Click.PLAY_SOUND:
                            uiMgr.playSound.playSoundBtn.isOn = true;
                            break;
                        default:
                            {
                            }
                            break;
                        }
                    };
                    // Waits for the play tap, but breaks out as soon as any handler moves status
                    // off RUN.
                    while (!uiMgr.playSound.playSoundBtn.isOn)
                    {
                        if (status != SceneBase.Status.RUN)
                        {
                            break;
                        }
                        yield return null;
                    }
                    // Cleared before playback so further taps cannot retrigger it. The continue
                    // that follows sends control back to the outer loop test, which then exits.
                    uiMgr.playSound.onClick = null;
                    if (status != SceneBase.Status.RUN)
                    {
                        continue;
                    }

                    dirCount += 1;
                    // Waits for the play-start ment to finish. StopMents is called inside its
                    // callback before the voice clip begins.
                    PlayMents(GetMents(parameter, mentRes.bk_spv_play_start_list), () => 
                    {
                        StopMents();
                        dirCount -= 1;
                    });
                    while (dirCount != 0)
                    {
                        yield return null;
                    }

                    uiMgr.topMenu.PlaySpeechSpeedTimer();
                    // Speed changes are locked during playback because _speechSpeed is read every
                    // frame by the progress loop below.
                    uiMgr.topMenu.SetEnableSetSpeechSpeed(false);
                    var voiceClip = parameter.FindAudioClip(sound);
                    if (voiceClip != null)
                    {
                        this.audioMgr.PlayVoice(voiceClip, _speechSpeed);
                    }
                    // Without a clip the bar still runs for one second. The one-second floor also
                    // keeps the bar visible for very short clips.
                    var maxWaitTime = Mathf.Max(voiceClip != null ? voiceClip.length : 0.0f, 1.0f);
                    var curWaitTime = 0.0f;
                    // Progress advances by game time multiplied by _speechSpeed. For a 3 s clip at
                    // 1.2, the bar reaches 1.0 after about 2.5 s of real time; at 0.8 it takes
                    // about 3.75 s.
                    while (curWaitTime < maxWaitTime)
                    {
                        uiMgr.staffPlaySubWordBook.staff.SetProgress(curWaitTime / maxWaitTime);
                        curWaitTime += Time.deltaTime * _speechSpeed;
                        yield return null;
                    }
                    this.audioMgr.StopPlayVoice();
                    // After the voice stops there is a half-second pause before the bar resets to
                    // 0 and speed changes are allowed again.
                    yield return new WaitForSeconds(0.5f);
                    uiMgr.staffPlaySubWordBook.staff.SetProgress(0);
                    uiMgr.topMenu.SetEnableSetSpeechSpeed(true);
                    uiMgr.topMenu.StopSpeechSpeedTimer();

                    // Turning the play button off releases the letter-tap and top-menu locks that
                    // check it.
                    uiMgr.playSound.playSoundBtn.isOn = false;

                    // The repeat count goes up by 1 and is stored locally under scoreKey before
                    // the server saves. The progress stars and the global star count are updated
                    // from it.
                    scoreInfo.SetRepeatCount(scoreInfo.GetRepeatCount() + 1);
                    App.Inst.dataMgr.SetScoreInfo(scoreKey, scoreInfo);

                    uiMgr.progress.SetStarCount(scoreInfo.GetRepeatCount());

                    App.Inst.dataMgr.SetStarCount(App.Inst.dataMgr.starCount + 1);
                    dirCount += 1;
                    // The false argument and the callback let this wait until the top menu's star
                    // counter has finished updating to the new total.
                    uiMgr.topMenu.SetStarCount(App.Inst.dataMgr.starCount, false, () => 
                    {
                        dirCount -= 1;
                    });
                    while (dirCount != 0)
                    {
                        yield return null;
                    }

                    var reqIsSuccess = false;

                    dirCount += 1;
                    // Saves the score first. The star count is saved only if that succeeds, and a
                    // failure in either save ends the step with FINISH_GO_TO_TITLE.
                    StartCoroutine(SaveData(scoreKey, scoreInfo, (Boolean _isSuccess) => { dirCount -= 1; reqIsSuccess = _isSuccess; }));
                    while (dirCount != 0)
                    {
                        yield return null;
                    }
                    if (reqIsSuccess)
                    {
                        reqIsSuccess = false;

                        dirCount += 1;
                        StartCoroutine(SaveStarCount(App.Inst.dataMgr.starCount, (Boolean _isSuccess) => { dirCount -= 1; reqIsSuccess = _isSuccess; }));
                        while (dirCount != 0)
                        {
                            yield return null;
                        }
                        if (reqIsSuccess)
                        {
                            // The praise ment depends on the new repeat count. Counts 1 and 2 play
                            // their star ments. Count 3 hides play, shows Next and plays the
                            // three-star ment. Any other count plays nothing.
                            switch (scoreInfo.GetRepeatCount())
                            {
                            case 1:
                                dirCount += 1;
                                PlayMents(GetMents(parameter, mentRes.bk_spv_1_star_list), () => 
                                {
                                    dirCount -= 1;
                                });
                                while (dirCount != 0)
                                {
                                    yield return null;
                                }
                                break;
                            case 2:
                                dirCount += 1;
                                PlayMents(GetMents(parameter, mentRes.bk_spv_2_star_list), ()=> 
                                {
                                    dirCount -= 1;
                                });
                                while (dirCount != 0)
                                {
                                    yield return null;
                                }
                                break;
                            case 3:
                                uiMgr.playSound.Hide();

                                dirCount += 1;
                                uiMgr.next.Show(() => 
                                {
                                    dirCount -= 1;
                                });
                                while (dirCount != 0)
                                {
                                    yield return null;
                                }
                                // Next starts off after its entry animation, so the learner must
                                // tap it to set FINISH_GO_TO_NEXT.
                                uiMgr.next.nextBtn.isOn = false;

                                dirCount += 1;
                                PlayMents(GetMents(parameter, mentRes.bk_spv_3_star_list), ()=> 
                                {
                                    dirCount -= 1;
                                });
                                while (dirCount != 0)
                                {
                                    yield return null;
                                }
                                break;
                            default:
                                {
                                }
                                break;
                            }
                        }
                        else
                        {
                            status = SceneBase.Status.FINISH_GO_TO_TITLE;
                        }
                    }
                    else
                    {
                        status = SceneBase.Status.FINISH_GO_TO_TITLE;
                    }
                }

                // Yields once per pass, so a loop that skips the replay block still gives up each
                // frame.
                yield return null;
            }

            // Teardown runs for every status that ended the loop. Ments are stopped and every
            // handler installed above is cleared, so no callback can change status or open a menu
            // after this point.
            StopMents();

            uiMgr.staffPlaySubWordBook.staff.word.onClick = null;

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

            dirCount += 1;
            // Covers the screen with the fader before hiding the step's UI, so the hides are not
            // visible.
            App.Inst.uiCommonMgr.fader.Show
            (
                () =>
                {
                    dirCount -= 1;
                }
            );
            while (dirCount != 0)
            {
                yield return null;
            }

            uiMgr.staffPlaySubWordBook.Clear();
            uiMgr.staffPlaySubWordBook.staff.Hide();
            uiMgr.staffPlaySubWordBook.picture.pictureImage.Hide();
            uiMgr.staffPlaySubWordBook.picture.Hide();
            uiMgr.staffPlaySubWordBook.Hide();
            uiMgr.next.Hide();
            uiMgr.recordSound.Hide();
            uiMgr.playSound.Hide();
            uiMgr.progress.Hide();
            uiMgr.topMenu.Hide();
            uiMgr.zalreRio.Hide();
            uiMgr.msgBox.Hide();
            uiMgr.bg.Hide();

            // Closes any shared menu or message box that was still open when the loop ended.
            App.Inst.uiCommonMgr.messageBox.Hide();
            App.Inst.uiCommonMgr.menuMessageDetail.Hide();
            App.Inst.uiCommonMgr.menuMessage.Hide();
            App.Inst.uiCommonMgr.menuVolume.Hide();
            App.Inst.uiCommonMgr.menuAbout.Hide();
            App.Inst.uiCommonMgr.menuMain.Hide();

            // Assets are released only after the UI that used them is hidden. onResult then
            // receives the status that ended the loop.
            parameter.Unload();
            onResult?.Invoke(status);
        }
    }
}
