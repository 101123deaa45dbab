/*
 * Runs the listen-and-repeat part of the word book scene. It loads the sub-word assets, fades in
 * the word book UI, wires handlers for the menus and buttons, and then loops until a handler or a
 * failed save changes status. In each round it waits for the play button and plays a start prompt.
 * It then voices every sub-word page by page, raises the repeat count and the star count, saves
 * both to the server, and plays a prompt chosen by the new count. One counter, dirCount, gates
 * every wait: it is raised before an animation or prompt, lowered in that step's callback, and
 * polled each frame until it reaches zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Phonics
{
    public sealed partial class SceneWordBook : SceneBase
    {
        /// <summary>
        /// onResult is called once with the final status: right after a failed load, or at the end
        /// of teardown.
        /// </summary>
        private IEnumerator Sequence_SubWordSubWordView(DataMgr.SubWord_SubWordViewParameter parameter, string scoreKey, DataMgr.ScoreInfo scoreInfo, System.Action<Status> onResult)
        {
            Debug.Log("SceneWordBook.Sequence_SubWordSubWordView.0  parameter: " + parameter + "  GetRepeatCount: " + scoreInfo.GetRepeatCount());

            // Holds the prompt lists used below for the enter, play-start and one-, two- and
            // three-star prompts.
            var mentRes = App.Inst.tableMgr.Find<MentResDataTable>().Find();

            // Count of pending animations or prompts. Each wait below loops until it returns to
            // zero, and the card and letter tap handlers can force it to zero.
            int dirCount = 0;

            Status status = Status.RUN;
            // Loads with the shared static bundles. Here status only carries the load result:
            // FINISH_GO_TO_NEXT means loaded, and status is set back to RUN afterwards.
            yield return StartCoroutine(parameter.Load(_imageAB, _voiceAB, (_isSuccess) =>
            {
                status = _isSuccess ? Status.FINISH_GO_TO_NEXT : Status.FINISH_ERROR;
            }));

            // On failure onResult gets FINISH_ERROR before anything has been shown or wired, so
            // there is nothing to tear down.
            if (status != Status.FINISH_GO_TO_NEXT)
            {
                onResult?.Invoke(status);
                yield break;
            }

            status = Status.RUN;

            //  UI
            App.Inst.uiCommonMgr.menuMain.Hide();
            // Closes any common menus or message box still open from the previous screen.
            App.Inst.uiCommonMgr.menuAbout.Hide();
            App.Inst.uiCommonMgr.menuVolume.Hide();
            App.Inst.uiCommonMgr.menuMessage.Hide();
            App.Inst.uiCommonMgr.menuMessageDetail.Hide();
            App.Inst.uiCommonMgr.messageBox.Hide();

            uiMgr.bg.Show();
            // This sequence uses only the play button, so the record and next buttons start
            // hidden.
            uiMgr.msgBox.Show(UIWordBookMsgBox.Mode.LISTEN_AND_SAY, UIWordBookMsgBox.Grade.INVALID);
            uiMgr.zalreRio.Show();
            uiMgr.topMenu.Show();
            uiMgr.progress.Show();
            uiMgr.playSound.Show();
            uiMgr.recordSound.Hide();
            uiMgr.next.Hide();
            dirCount++;
            // The word cards and the letter are shown only after the container's own show
            // animation finishes, and the wait below ends at that point.
            uiMgr.subWord.Show(() =>
            {
                dirCount--;
                foreach (var word in uiMgr.subWord.words)
                {
                    word.Show();
                }
                uiMgr.subWord.letter.Show();
            });
            while (dirCount != 0)
            {
                yield return null;
            }

            //  UI
            uiMgr.topMenu.SetUnitTitleAndCCDisplayName(parameter.unitResData.GetTitle(), parameter.wordCCResData.GetWordDisplayName());
            // Speech speed is reset to 1.0 both on the menu and in _speechSpeed, which every
            // PlayVoice call below reads.
            uiMgr.topMenu.SetStarCount(App.Inst.dataMgr.starCount, true, null);
            uiMgr.topMenu.SetEnableSetSpeechSpeed(true);
            uiMgr.topMenu.SetSpeechSpeed(UIWordBookTopMenu.SpeechSpeedType._1_0);
            _speechSpeed = 1.0f;

            uiMgr.progress.SetMode(UIWordBookProgress.Mode.THREE);
            // Starts the progress stars at the saved repeat count, so a session that is returned
            // to shows its earlier count.
            uiMgr.progress.SetStarCount(scoreInfo.GetRepeatCount());
            uiMgr.playSound.playSoundBtn.isOn = false;
            uiMgr.recordSound.recordSoundBtn.isOn = false;
            // Card i gets subWordReses[i]. Cards beyond the end of the list are cleared and
            // hidden; for example, 2 sub-words leave every card after the second hidden.
            for (var i = 0; i < uiMgr.subWord.words.Count; ++i)
            {
                if (i < parameter.subWordReses.Count)
                {
                    var subWord = parameter.subWordReses[i];
                    var ui = uiMgr.subWord.words[i];
                    ui.SetWordInfo(subWord, parameter.FindSprite(subWord.GetSubWordAllImage()));
                    ui.Show();
                }
                else
                {
                    var ui = uiMgr.subWord.words[i];
                    ui.SetWordInfo(null, null);
                    ui.Hide();
                }
            }

            uiMgr.subWord.letter.SetLetter(parameter.wordCCResData.GetSubWordSpell());

            dirCount++;
            // The fade-in starts only once the UI is filled, and input handlers are wired only
            // after it finishes.
            App.Inst.uiCommonMgr.fader.Hide(() =>
            {
                dirCount--;
            });
            while (dirCount != 0)
            {
                yield return null;
            }

            //  UI
            App.Inst.uiCommonMgr.menuMain.onClick = (_click) =>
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
                        AudioController.Play("haksubeul");
                        App.Inst.uiCommonMgr.messageBox.SetMessage("LOG_OUT", "지금 로그아웃을 하시면\n다시 시작하셔야 합니다.", "로그아웃 하시겠습니까?");
                        App.Inst.uiCommonMgr.messageBox.Show(() =>
                        {
                        });
                        break;
                    case UIMenuMain.Click.QUIT:
                        App.Inst.uiCommonMgr.messageBox.SetMessage("QUIT", "지금 종료하시면\n다시 시작하셔야 합니다.", "종료하시겠습니까?");
                        App.Inst.uiCommonMgr.messageBox.Show(() =>
                        {
                        });
                        break;
                    case UIMenuMain.Click.CLOSE:
                        App.Inst.uiCommonMgr.menuMain.Hide(() =>
                        {
                        });
                        break;
                }
            };
            // In the submenu handlers, BACK closes only that submenu, while CLOSE also closes the
            // main menu and, for the message detail, the message list.
            App.Inst.uiCommonMgr.menuAbout.onClick = (_click) =>
            {
                AudioController.Play("acti_click");
                switch (_click)
                {
                    case UIMenuAbout.Click.BACK:
                        App.Inst.uiCommonMgr.menuAbout.Hide(() =>
                        {
                        });
                        break;
                    case UIMenuAbout.Click.CLOSE:
                        App.Inst.uiCommonMgr.menuMain.Hide(() =>
                        {
                        });
                        App.Inst.uiCommonMgr.menuAbout.Hide(() =>
                        {
                        });
                        break;
                }
            };
            App.Inst.uiCommonMgr.menuVolume.onClick = (_click) =>
            {
                AudioController.Play("acti_click");
                switch (_click)
                {
                    case UIMenuVolume.Click.BACK:
                        App.Inst.uiCommonMgr.menuVolume.Hide(() =>
                        {
                        });
                        break;
                    case UIMenuVolume.Click.CLOSE:
                        App.Inst.uiCommonMgr.menuMain.Hide(() =>
                        {
                        });
                        App.Inst.uiCommonMgr.menuVolume.Hide(() =>
                        {
                        });
                        break;
                }
            };
            App.Inst.uiCommonMgr.menuVolume.onVolume = (_volume) =>
            {
            };
            App.Inst.uiCommonMgr.menuMessage.onClick = (_click, _item) =>
            {
                AudioController.Play("acti_click");
                switch (_click)
                {
                    case UIMenuMessage.Click.BACK:
                        App.Inst.uiCommonMgr.menuMessage.Hide(() =>
                        {
                        });
                        break;
                    case UIMenuMessage.Click.CLOSE:
                        App.Inst.uiCommonMgr.menuMain.Hide(() =>
                        {
                        });
                        App.Inst.uiCommonMgr.menuMessage.Hide(() =>
                        {
                        });
                        break;
                    case UIMenuMessage.Click.DETAIL:
                        // Fills the detail view from the clicked message item before showing it.
                        App.Inst.uiCommonMgr.menuMessageDetail.SetMessage(_item.date, _item.title, _item.detail);
                        App.Inst.uiCommonMgr.menuMessageDetail.Show(() =>
                        {
                        });
                        break;
                }
            };
            App.Inst.uiCommonMgr.menuMessageDetail.onClick = (_click) =>
            {
                AudioController.Play("acti_click");
                switch (_click)
                {
                    case UIMenuMessageDetail.Click.BACK:
                        App.Inst.uiCommonMgr.menuMessageDetail.Hide(() =>
                        {
                        });
                        break;
                    case UIMenuMessageDetail.Click.CLOSE:
                        App.Inst.uiCommonMgr.menuMain.Hide(() =>
                        {
                        });
                        App.Inst.uiCommonMgr.menuMessage.Hide(() =>
                        {
                        });
                        App.Inst.uiCommonMgr.menuMessageDetail.Hide(() =>
                        {
                        });
                        break;
                }
            };
            App.Inst.uiCommonMgr.messageBox.onClick = (_msgClick, _id) =>
            {
                AudioController.Play("acti_click");
                switch (_msgClick)
                {
                    case UIMessageBox.Click.YES:
                        // For LOG_OUT, status changes only when the box's hide animation
                        // completes, so the main loop keeps running until then. QUIT calls
                        // App.Inst.Quit without changing status. Any other id just closes the box
                        // and the main menu.
                        if (!string.IsNullOrEmpty(_id) && _id.Equals("LOG_OUT"))
                        {
                            App.Inst.uiCommonMgr.menuMain.Hide(() =>
                            {
                            });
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
                            App.Inst.uiCommonMgr.menuMain.Hide(() =>
                            {
                            });
                            App.Inst.uiCommonMgr.messageBox.Hide(() =>
                            {
                            });
                        }
                        break;
                    // NO closes the box and leaves the main menu open.
                    case UIMessageBox.Click.NO:
                        App.Inst.uiCommonMgr.messageBox.Hide(() =>
                        {
                        });
                        break;
                }
            };
            uiMgr.topMenu.onClick = (_click) =>
            {
                AudioController.Play("acti_click");
                switch (_click)
                {
                    case UIWordBookTopMenu.Click.EXIT:
                        {
                            // Exit, curriculum and menu clicks are ignored while the record button
                            // is on. Exit and curriculum end the main loop with their lobby
                            // status.
                            if (!uiMgr.recordSound.recordSoundBtn.isOn)
                            {
                                status = Status.FINISH_GO_TO_LOBBY;
                            }
                        }
                        break;
                    case UIWordBookTopMenu.Click.CURRICULUM:
                        {
                            if (!uiMgr.recordSound.recordSoundBtn.isOn)
                            {
                                status = Status.FINISH_GO_TO_LOBBY_CURRICULUM;
                            }
                        }
                        break;
                    case UIWordBookTopMenu.Click.MENU:
                        {
                            if (!uiMgr.recordSound.recordSoundBtn.isOn)
                            {
                                App.Inst.uiCommonMgr.menuMain.Show(() =>
                                {
                                });
                            }
                        }
                        break;
                    // The speed buttons only set _speechSpeed, so the new speed applies from the
                    // next PlayVoice call. The menu disables them while the sub-words are voiced.
                    case UIWordBookTopMenu.Click.SPEECH_SPEED_0_8:
                        _speechSpeed = .8f;
                        break;
                    case UIWordBookTopMenu.Click.SPEECH_SPEED_1_0:
                        _speechSpeed = 1f;
                        break;
                    case UIWordBookTopMenu.Click.SPEECH_SPEED_1_2:
                        _speechSpeed = 1.2f;
                        break;
                }
            };
            uiMgr.topMenu.onSpeechSpeedTimer = (_speechSpeedTimerStatus) =>
            {
                // Only TICK plays a sound; START and STOP do nothing here.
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
            // Play and record clicks are unwired until a round begins. The next button sets status
            // to FINISH_GO_TO_NEXT, which ends the main loop.
            uiMgr.playSound.onClick = null;
            uiMgr.recordSound.onClick = null;
            uiMgr.next.onClick = (_click) =>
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

            // The enter prompt is started without a completion callback or a dirCount increment,
            // so the loop below starts at once while it plays.
            PlayMents(GetMents(parameter, mentRes.sw_swv_enter_list));

            // Each pass runs one full round while the repeat count is below its maximum. After
            // that it only yields a frame, waiting for next, exit or log out to change status.
            while (status == Status.RUN)
            {
                // Example: with a maximum of 3 and a saved count of 0, three rounds run, raising
                // the count to 1, 2 and 3. After the third round no more rounds start.
                if (scoreInfo.GetRepeatCount() < scoreInfo.GetMaxRepeatCount())
                {
                    Debug.Log("SceneWordBook.Sequence_SubWordSubWordView.2  GetRepeatCount: " + scoreInfo.GetRepeatCount() + "  GetMaxRepeatCount: " + scoreInfo.GetMaxRepeatCount());
                    uiMgr.progress.SetStarCount(scoreInfo.GetRepeatCount());

                    // Index of the next sub-word to place. After this fill it equals the smaller
                    // of the card count and the sub-word count, and the paging loop below
                    // continues from there.
                    var subWordResIndex = 0;
                    {
                        for (var i = 0; i < uiMgr.subWord.words.Count; ++i)
                        {
                            if (subWordResIndex < parameter.subWordReses.Count)
                            {
                                var subWordRes = parameter.subWordReses[subWordResIndex];
                                var ui = uiMgr.subWord.words[i];

                                ui.SetWordInfo(subWordRes, parameter.FindSprite(subWordRes.GetSubWordAllImage()));
                                if (!ui.IsShow())
                                {
                                    ui.Show();
                                }
                                subWordResIndex++;
                            }
                            else
                            {
                                var ui = uiMgr.subWord.words[i];
                                ui.SetWordInfo(null, null);
                                if (ui.IsShow())
                                {
                                    ui.Hide();
                                }
                            }
                        }
                    }

                    //  UI
                    AudioController.Play("acti_click");
                    // The handler only turns the play button on; the wait loop below polls that
                    // flag.
                    uiMgr.playSound.onClick = (_click) =>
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
                    // These card and letter handlers stay wired until teardown, so taps also work
                    // while a round voices its cards.
                    for (var i = 0; i < 4; ++i)
                    {
                        uiMgr.subWord.words[i].onClick = (_click, _word) =>
                        {
                            // Taps on a card or the letter that has no matching clip do nothing.
                            AudioClip audioClip = parameter.FindAudioClip(_word);
                            if (audioClip != null)
                            {
                                // A tap cuts off any prompt in progress. Forcing dirCount to zero
                                // also releases the wait on that prompt's callback, which then
                                // never fires; a wait on anything else is left alone.
                                if (_corMent != null)
                                {
                                    dirCount = 0;
                                }
                                StopMents();
                                audioMgr.PlayVoice(audioClip, _speechSpeed);
                            }
                        };
                    }
                    uiMgr.subWord.letter.onClick = (_click, _letter) =>
                    {
                        AudioClip audioClip = parameter.FindAudioClip(_letter);
                        if (audioClip != null)
                        {
                            if (_corMent != null)
                            {
                                dirCount = 0;
                            }
                            StopMents();
                            audioMgr.PlayVoice(audioClip, _speechSpeed);
                        }
                    };

                    // Waits for the play button, but gives up as soon as any handler moves status
                    // off RUN.
                    while (!uiMgr.playSound.playSoundBtn.isOn)
                    {
                        if (status != Status.RUN)
                        {
                            break;
                        }
                        yield return null;
                    }

                    // Play clicks are unwired for the rest of the round.
                    uiMgr.playSound.onClick = null;

                    if (status != Status.RUN)
                    {
                        // Goes back to the loop condition, which then ends the loop because status
                        // is no longer RUN.
                        continue;
                    }

                    //  UI
                    dirCount++;
                    // Waits for the start prompt. A card or letter tap during the prompt forces
                    // dirCount to zero and ends this wait early.
                    PlayMents(GetMents(parameter, mentRes.sw_swv_play_start_list), () =>
                    {
                        StopMents();
                        dirCount--;
                    });

                    Debug.Log("SceneWordBook.Sequence_SubWordSubWordView.3  GetRepeatCount: " + scoreInfo.GetRepeatCount());
                    while (dirCount != 0)
                    {
                        yield return null;
                    }

                    //  UI
                    uiMgr.topMenu.PlaySpeechSpeedTimer();
                    // Speed changes are locked while the sub-words are voiced; the timer's TICK
                    // plays the tick sound.
                    uiMgr.topMenu.SetEnableSetSpeechSpeed(false);
                    // Paging loop: it voices each filled card in order, ends once every sub-word
                    // has been placed, and otherwise loads the next page into the cards and pauses
                    // half a second. Example: 6 sub-words on 4 cards give page one with 0 to 3
                    // (index 4), then page two with 4 and 5 and two hidden cards (index 6), after
                    // which it ends.
                    while (true)
                    {
                        //  UI
                        foreach (var word in uiMgr.subWord.words)
                        {
                            SubWordResData subWordRes = word.subWordRes;
                            if (subWordRes != null)
                            {
                                // A card with no matching clip is skipped. Each clip plays until
                                // IsPlayVoice turns false, with PlayWord and StopWord around it.
                                AudioClip audioClip = parameter.FindAudioClip(subWordRes.GetAudio());
                                if (audioClip != null)
                                {
                                    word.PlayWord();
                                    audioMgr.PlayVoice(audioClip, _speechSpeed);
                                    yield return new WaitUntil(() =>
                                    {
                                        return !audioMgr.IsPlayVoice();
                                    });
                                    audioMgr.StopPlayVoice();
                                    word.StopWord();
                                }
                            }
                        }

                        // Status is not checked inside this loop, so exit or log out take effect
                        // only after the round's voicing ends.
                        if (subWordResIndex >= parameter.subWordReses.Count)
                        {
                            break;
                        }

                        //  UI
                        for (var i = 0; i < uiMgr.subWord.words.Count; ++i)
                        {
                            var ui = uiMgr.subWord.words[i];
                            if (subWordResIndex < parameter.subWordReses.Count)
                            {
                                var subWordRes = parameter.subWordReses[subWordResIndex];
                                ui.SetWordInfo(subWordRes, parameter.FindSprite(subWordRes.GetSubWordAllImage()));
                                if (!ui.IsShow())
                                {
                                    ui.Show();
                                }
                                subWordResIndex++;
                            }
                            else
                            {
                                ui.SetWordInfo(null, null);
                                if (ui.IsShow())
                                {
                                    ui.Hide();
                                }
                            }
                        }

                        yield return new WaitForSeconds(.5f);
                    }
                    //  UI
                    uiMgr.topMenu.SetEnableSetSpeechSpeed(true);
                    // Unlocks the speed buttons and turns off the play button so the next round
                    // waits for a new press.
                    uiMgr.topMenu.StopSpeechSpeedTimer();
                    uiMgr.playSound.playSoundBtn.isOn = false;

                    // The raised repeat count and the extra star are stored in DataMgr before
                    // anything is sent to the server.
                    scoreInfo.SetRepeatCount(scoreInfo.GetRepeatCount() + 1);
                    App.Inst.dataMgr.SetScoreInfo(scoreKey, scoreInfo);
                    uiMgr.progress.SetStarCount(scoreInfo.GetRepeatCount());
                    App.Inst.dataMgr.SetStarCount(App.Inst.dataMgr.starCount + 1);

                    dirCount++;
                    // Waits for the top menu's star count animation (false second argument) to
                    // finish.
                    uiMgr.topMenu.SetStarCount(App.Inst.dataMgr.starCount, false, () =>
                    {
                        dirCount--;
                    });

                    while (dirCount != 0)
                    {
                        yield return null;
                    }

                    // The score is saved first, and the star count only if that succeeded. Either
                    // failure sets FINISH_GO_TO_TITLE, which ends the loop.
                    var reqIsSuccess = false;

                    dirCount++;
                    StartCoroutine(SaveData(scoreKey, scoreInfo, (_isSuccess) =>
                    {
                        dirCount--;
                        reqIsSuccess = _isSuccess;
                    }));
                    while (dirCount != 0)
                    {
                        yield return null;
                    }

                    if (reqIsSuccess)
                    {
                        reqIsSuccess = false;

                        dirCount++;
                        StartCoroutine(SaveStarCount(App.Inst.dataMgr.starCount, (_isSuccess) =>
                        {
                            dirCount--;
                            reqIsSuccess = _isSuccess;
                        }));
                        while (dirCount != 0)
                        {
                            yield return null;
                        }

                        if (reqIsSuccess)
                        {
                            // The prompt depends on the new repeat count. At 3 the play button is
                            // also replaced by the next button. Counts above 3 get no prompt.
                            switch (scoreInfo.GetRepeatCount())
                            {
                                case 1:
                                    {
                                        dirCount++;
                                        PlayMents(GetMents(parameter, mentRes.sw_swv_1_star_list), () =>
                                        {
                                            StopMents();
                                            dirCount--;
                                        });
                                        while (dirCount != 0)
                                        {
                                            yield return null;
                                        }
                                    }
                                    break;
                                case 2:
                                    {
                                        dirCount++;
                                        PlayMents(GetMents(parameter, mentRes.sw_swv_2_star_list), () =>
                                        {
                                            StopMents();
                                            dirCount--;
                                        });
                                        while (dirCount != 0)
                                        {
                                            yield return null;
                                        }
                                    }
                                    break;
                                case 3:
                                    //  UI
                                    uiMgr.playSound.Hide();
                                    dirCount++;
                                    uiMgr.next.Show(() =>
                                    {
                                        dirCount--;
                                    });
                                    while (dirCount != 0)
                                    {
                                        yield return null;
                                    }
                                    // Resets the next button's state before the three-star prompt;
                                    // its click handler sets it back on.
                                    uiMgr.next.nextBtn.isOn = false;
                                    dirCount++;
                                    PlayMents(GetMents(parameter, mentRes.sw_swv_3_star_list), () =>
                                    {
                                        StopMents();
                                        dirCount--;
                                    });
                                    while (dirCount != 0)
                                    {
                                        yield return null;
                                    }
                                    break;
                            }
                        }
                        else
                        {
                            status = Status.FINISH_GO_TO_TITLE;
                        }
                    }
                    else
                    {
                        status = Status.FINISH_GO_TO_TITLE;
                    }
                }

                // Yields once per pass, so the loop waits a frame at a time when no round runs.
                yield return null;
            }

            // Also clears any pending count left from unfinished prompts, so the fade wait
            // below can complete.
            dirCount = 0;
            // Stops any prompt still playing before teardown.
            StopMents();

            //  UI
            for (var i = 0; i < 4; ++i)
            {
                // Every handler is cleared before the fade, so no click can start an action or
                // change status during teardown.
                uiMgr.subWord.words[i].onClick = null;
            }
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
            // Fades the screen out and waits, so the elements below are hidden while the fader
            // covers them.
            App.Inst.uiCommonMgr.fader.Show(() =>
            {
                dirCount--;
            });
            while (dirCount != 0)
            {
                yield return null;
            }

            //  UI
            foreach (var word in uiMgr.subWord.words)
            {
                // Cards are cleared of their sub-word and sprite before they are hidden.
                word.SetWordInfo(null, null);
            }
            uiMgr.subWord.letter.Hide();
            foreach (var word in uiMgr.subWord.words)
            {
                word.Hide();
            }
            uiMgr.subWord.Hide();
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

            // Runs after every card has been cleared of the sprites that came from the loaded
            // assets.
            parameter.Unload();

            // Reports whichever status ended the loop: next, lobby, lobby curriculum or title.
            onResult?.Invoke(status);
        }
    }
}
