/*
 * Runs one word-book step as a coroutine. It shows four example words with their translations, and
 * on each repeat it plays the four in order with their audio, raises the repeat count and the star
 * count, saves both and plays a ment picked by the new count. A local `result` is shared with the
 * UI handlers, and the main loop checks it every frame, so a Next, exit, logout or failed save
 * ends the step. The local counter `waitDir` is raised before each asynchronous show, hide, ment
 * or save and lowered in its callback, and the coroutine yields until it is back at zero. After
 * the loop it clears the menu and button handlers, fades out, hides the views, unloads the assets
 * and reports the status; PlayStudySound separately plays a clip list while advancing the
 * staffRecord progress bars.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Recognissimo;
using UnityEngine;

namespace Phonics
{
    public sealed partial class SceneWordBook : SceneBase
    {
        #region Sequence
        
        /// <summary>
        /// Runs one word-book step: loads assets, shows four example words, and loops until a
        /// listen-through, exit, logout, next or save failure sets result to something other than
        /// RUN. onResult is invoked once at the end with that status, or early with
        /// FINISH_ERROR if loading fails.
        /// </summary>
        IEnumerator Sequence_MainWordStaffPlayView(
            DataMgr.MainWord_StaffPlayViewParameter parameter,
            string scoreKey,
            DataMgr.ScoreInfo scoreInfo,
            Action<Status> onResult)
        {
            // scoreInfo is dereferenced here before anything else, so it must not be null.
            Debug.Log("SceneWordBook.Sequence_MainWordStaffPlayView.0  parameter: " + parameter + "  GetRepeatCount: " + scoreInfo.GetRepeatCount());

            // One ment table row is fetched up front; its enter, play-start and 1/2/3-star lists
            // feed GetMents for the rest of the step.
            MentResData mentRes = App.Inst.tableMgr.Find<MentResDataTable>().Find();

            // Pending-callback counter: each asynchronous call below is preceded by an increment,
            // and its callback decrements it; every `while(waitDir != 0)` loop waits for those
            // callbacks. A word tap may force it to 0.
            int waitDir = 0;
            
            // Shared with every handler installed below; any non-RUN value makes the main loop
            // exit at its next check and becomes the value passed to onResult.
            Status result = Status.RUN;


            #region Base UI - Data

            // Loads the step's assets from the image and voice bundles; the callback maps success
            // to RUN and failure to FINISH_ERROR.
            yield return StartCoroutine(
                parameter.Load(
                    SceneBase._imageAB,
                    SceneBase._voiceAB,
                    isSuccess => 
                    {
                        result = isSuccess ? Status.RUN : Status.FINISH_ERROR;
                    }));

            // On a load failure the sequence returns before touching any UI or installing
            // handlers, so nothing needs to be undone and onResult receives FINISH_ERROR.
            if(result != Status.RUN)
            {
                onResult?.Invoke(result);
                yield break;
            }

            result = Status.RUN;

            #endregion



            #region Init

            // Menu All Hide
            App.Inst.uiCommonMgr.menuMain.Hide();
            // The shared menus and message box are hidden so none left open covers this step.
            App.Inst.uiCommonMgr.menuAbout.Hide();
            App.Inst.uiCommonMgr.menuVolume.Hide();
            App.Inst.uiCommonMgr.menuMessage.Hide();
            App.Inst.uiCommonMgr.menuMessageDetail.Hide();
            App.Inst.uiCommonMgr.messageBox.Hide();

            // Show
            uiMgr.bg.Show();
            // The message box opens in listen-and-say mode with no grade.
            uiMgr.msgBox.Show(UIWordBookMsgBox.Mode.LISTEN_AND_SAY, UIWordBookMsgBox.Grade.INVALID);
            uiMgr.zalreRio.Show();
            uiMgr.topMenu.Show();
            uiMgr.progress.Show();
            uiMgr.playSound.Show();

            // Hide
            uiMgr.recordSound.Hide();
            // The Next button stays hidden until the repeat count reaches 3, where the star switch
            // shows it.
            uiMgr.next.Hide();

            // Show
            waitDir++;
            // The play panel is shown only from inside the outer show's callback, and waitDir
            // drops only when the inner show completes, so the wait below covers both animations
            // in order.
            uiMgr.staffPlayMainWord.Show(
                () =>
                {
                    uiMgr.staffPlayMainWord.play.Show(
                        () =>
                        {
                            --waitDir;

                            // Play Hide
                            for(int i=0; i<4; i++)
                            {
                                var words = uiMgr.staffPlayMainWord.play.words;
                                var translations = uiMgr.staffPlayMainWord.play.translations;

                                // Bounds checks let the word and translation lists hold fewer than
                                // four slots. Words become visible now, but translations stay
                                // hidden until each word is played in a repeat.
                                if(words != null && i < words.Count)
                                {
                                    words[i].Show();
                                }

                                if(translations != null && i < translations.Count)
                                {
                                    translations[i].Hide();
                                }
                            }
                        });
                });

            while(waitDir != 0)
            {
                yield return null;
            }

            // Top Menu
            uiMgr.topMenu.SetUnitTitleAndCCDisplayName(parameter.unitResData.GetTitle(), parameter.wordCCResData.GetWordDisplayName());
            // No callback is passed here and nothing waits on it; after a repeat the star count is
            // set again with false and a callback that the sequence does wait on.
            uiMgr.topMenu.SetStarCount(
                App.Inst.dataMgr.starCount,
                true,
                null);
            uiMgr.topMenu.SetEnableSetSpeechSpeed(true);
            // The UI starts at 1.0 speed. The speed handler is not set yet, so _speechSpeed is
            // reset here with it.
            uiMgr.topMenu.SetSpeechSpeed(UIWordBookTopMenu.SpeechSpeedType._1_0);
            _speechSpeed = 1f;

            // Progress
            uiMgr.progress.SetMode(UIWordBookProgress.Mode.THREE);
            // The progress stars start at the repeats already stored, so a score with 2 repeats
            // opens showing 2 stars.
            uiMgr.progress.SetStarCount(scoreInfo.GetRepeatCount());

            // Play Sound
            uiMgr.playSound.playSoundBtn.isOn = false;

            // Record Sound
            uiMgr.recordSound.recordSoundBtn.isOn = false;

            // 상단 단어 4개
            for(int i=0; i<4; i++)
            {
                // Each of the four slots gets the matching example word and translation. A slot
                // past the end of a list is set to string.Empty; with three example words, slot 3
                // is blanked.
                List<string> wordWords = parameter.mainWordRes.GetExampleWords();
                List<UIWordBookStaffPlayMainWordWord> uiMainWords = uiMgr.staffPlayMainWord.play.words;

                List<string> wordTranslations = parameter.mainWordRes.GetExampleTranslations();
                List<UIWordBookStaffPlayMainWordTranslation> uiMainTranslations = uiMgr.staffPlayMainWord.play.translations;

                if(wordWords != null && uiMainWords != null && i < uiMainWords.Count)
                {
                    if(i < wordWords.Count)
                    {
                        uiMainWords[i].SetWord(wordWords[i]);
                    }
                    else
                    {
                        uiMainWords[i].SetWord(string.Empty);
                    }
                }

                if(wordTranslations != null && uiMainTranslations != null && i < uiMainTranslations.Count)
                {
                    if(i < wordTranslations.Count)
                    {
                        uiMainTranslations[i].SetTranslation(wordTranslations[i]);
                    }
                    else
                    {
                        uiMainTranslations[i].SetTranslation(string.Empty);
                    }
                }

            }

            // Fade
            waitDir++;
            // The handlers below are installed only after the common fader has finished hiding.
            App.Inst.uiCommonMgr.fader.Hide(() => { --waitDir; });
            while(waitDir != 0)
            {
                yield return null;
            }


            // Menu
            App.Inst.uiCommonMgr.menuMain.onClick = evt =>
            {
                AudioController.Play("acti_click");

                switch(evt)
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
                        {
                            AudioController.Play("haksubeul");

                            // The id "LOG_OUT" must match the string compared in the message-box
                            // YES branch, or confirming falls through to a plain close.
                            App.Inst.uiCommonMgr.messageBox.SetMessage(
                                "LOG_OUT",
                                "지금 로그아웃을 하시면\n다시 시작하셔야 합니다.",
                                "로그아웃 하시겠습니까?"
                            );

                            App.Inst.uiCommonMgr.messageBox.Show(() => { });
                        }
                        break;

                    case UIMenuMain.Click.QUIT:
                        {
                            App.Inst.uiCommonMgr.messageBox.SetMessage(
                                "QUIT",
                                "지금 종료하시면\n다시 시작하셔야 합니다.",
                                "종료하시겠습니까?"
                            );

                            App.Inst.uiCommonMgr.messageBox.Show(() => { });
                        }
                        break;

                    case UIMenuMain.Click.CLOSE:
                        App.Inst.uiCommonMgr.menuMain.Hide();
                        break;
                }
            };

            // Menu  Create - About
            App.Inst.uiCommonMgr.menuAbout.onClick = evt =>
            {
                AudioController.Play("acti_click");

                switch(evt)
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

            // Menu  Create - Volume
            App.Inst.uiCommonMgr.menuVolume.onClick = evt =>
            {
                AudioController.Play("acti_click");

                switch(evt)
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
            App.Inst.uiCommonMgr.menuVolume.onVolume = volume =>
            {
            };

            // Menu  Create - Message
            App.Inst.uiCommonMgr.menuMessage.onClick = (click, item) =>
            {
                AudioController.Play("acti_click");

                switch(click)
                {
                    case UIMenuMessage.Click.BACK:
                        App.Inst.uiCommonMgr.menuMessage.Hide();
                        break;

                    case UIMenuMessage.Click.CLOSE:
                        App.Inst.uiCommonMgr.menuMain.Hide();
                        App.Inst.uiCommonMgr.menuMessage.Hide();
                        break;

                    case UIMenuMessage.Click.DETAIL:
                        // UIMenuMessageDetail.Show
                        App.Inst.uiCommonMgr.menuMessageDetail.SetMessage(item.date, item.title, item.detail);
                        App.Inst.uiCommonMgr.menuMessageDetail.Show(() => { });
                        break;
                }
            };

            // Menu  Create - MessageDetail
            App.Inst.uiCommonMgr.menuMessageDetail.onClick = evt =>
            {
                AudioController.Play("acti_click");

                switch(evt)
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

            // MessageBox
            App.Inst.uiCommonMgr.messageBox.onClick = (msgClick, id) =>
            {
                AudioController.Play("acti_click");

                switch(msgClick)
                {
                    case UIMessageBox.Click.YES:
                        if(!string.IsNullOrEmpty(id) && id.Equals("LOG_OUT"))
                        {
                            App.Inst.uiCommonMgr.menuMain.Hide();
                            App.Inst.uiCommonMgr.messageBox.Hide(() => { result = Status.FINISH_GO_TO_TITLE; });
                        }
                        else if(!string.IsNullOrEmpty(id) && id.Equals("QUIT"))
                        {
                            App.Inst.Quit();
                        }
                        else
                        {
                            App.Inst.uiCommonMgr.menuMain.Hide();
                            App.Inst.uiCommonMgr.messageBox.Hide();
                        }
                        break;

                    case UIMessageBox.Click.NO:
                        App.Inst.uiCommonMgr.messageBox.Hide();
                        break;
                }
            };


            // TopMenu
            uiMgr.topMenu.onClick = click =>
            {
                AudioController.Play("acti_click");

                switch(click)
                {
                    case UIWordBookTopMenu.Click.EXIT:
                        {
                            if(uiMgr.recordSound.recordSoundBtn.isOn == false)
                            {
                                // 단어장
                                result = Status.FINISH_GO_TO_LOBBY;
                            }
                        }
                        break;

                    case UIWordBookTopMenu.Click.CURRICULUM:
                        {
                            if(uiMgr.recordSound.recordSoundBtn.isOn == false)
                            {
                                // 커리큘럼 화면으로
                                result = Status.FINISH_GO_TO_LOBBY_CURRICULUM;
                            }
                        }
                        break;

                    case UIWordBookTopMenu.Click.MENU:
                        {
                            if(uiMgr.recordSound.recordSoundBtn.isOn == false)
                            {
                                App.Inst.uiCommonMgr.menuMain.Show(() => { });
                            }
                        }
                        break;

                    // _speechSpeed is read on each voice play and in each scaled wait. Speed
                    // changes are disabled while the four words play, so a repeat's playback keeps
                    // one speed.
                    case UIWordBookTopMenu.Click.SPEECH_SPEED_0_8:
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

            // The timer runs only between PlaySpeechSpeedTimer and StopSpeechSpeedTimer around
            // word playback; each TICK plays a tick sound.
            uiMgr.topMenu.onSpeechSpeedTimer = status =>
                {
                    switch(status)
                    {
                        case UIWordBookTopMenu.SpeechSpeedTimerStatus.TICK:
                            AudioController.Play("time_tictoc");
                            break;

                        case UIWordBookTopMenu.SpeechSpeedTimerStatus.START:
                        case UIWordBookTopMenu.SpeechSpeedTimerStatus.STOP:
                            break;
                    }
                };

            // Play Sound
            uiMgr.playSound.onClick = null;

            // Record Sound
            uiMgr.recordSound.onClick = null;

            // Next
            uiMgr.next.onClick = click =>
            {
                AudioController.Play("acti_click");

                if(click == UIWordBookNext.Click.NEXT)
                {
                    uiMgr.next.nextBtn.isOn = true;
                    result = Status.FINISH_GO_TO_NEXT;
                }
            };

            #endregion



            // 입장 멘트 플레이
            PlayMents(GetMents(parameter, mentRes.mw_spv_enter_list));

            // Each pass runs one full repeat while the count is below the maximum. Once the count
            // reaches it, each pass only yields, so the step idles until a handler sets result;
            // for example, with a maximum of 3 it waits for Next after the third repeat.
            while(result == Status.RUN)
            {
                if(scoreInfo.GetRepeatCount() < scoreInfo.GetMaxRepeatCount())
                {
                    // Progress
                    uiMgr.progress.SetStarCount(scoreInfo.GetRepeatCount());


                    AudioController.Play("acti_click");

                    // 1. 단어 플레이
                    uiMgr.playSound.onClick = click =>
                    {
                        AudioController.Play("next");

                        switch(click)
                        {
                            case UIWordBookPlaySound.Click.PLAY_SOUND:
                                uiMgr.playSound.playSoundBtn.isOn = true;
                                break;
                        }
                    };

                    // The tap handlers are reassigned on every repeat, and this indexes words
                    // directly, so the panel must hold at least four word slots.
                    for(int i = 0; i < 4; i++)
                    {
                        // Tapping a word stops any ment and replays that word's audio at the
                        // current speed. waitDir is forced to 0 here, which releases a wait on the
                        // ment just stopped; a tap during any other wait (star, save) is ignored,
                        // since that wait's own callback still comes.
                        uiMgr.staffPlayMainWord.play.words[i].onClick =
                            (_click, _word, _anim) =>
                            {
                                if(waitDir > 0 && _corMent == null)
                                {
                                    return;
                                }

                                // 이전 명령 멈춤
                                StopMents();

                                waitDir = 0;

                                switch(_click)
                                {
                                    case UIWordBookStaffPlayMainWordWord.Click.WORD_CLICK:
                                        {
                                            if(waitDir > 0)
                                            {
                                                break;
                                            }

                                            _anim.SetTrigger("onClick");

                                            // A tapped word's clip is looked up by its displayed
                                            // text. If no clip matches, only the click animation
                                            // runs.
                                            AudioClip audioClip = parameter.FindAudioClip(_word.GetWord());
                                            if(audioClip != null)
                                            {
                                                audioMgr.PlayVoice(audioClip, _speechSpeed);
                                            }
                                        }
                                        break;
                                }
                            };
                    }

                    // Waits for the play tap, or for a handler to end the step. In that case
                    // `continue` returns to the while check, which then exits.
                    while(uiMgr.playSound.playSoundBtn.isOn == false)
                    {
                        if(result != Status.RUN)
                        {
                            break;
                        }

                        yield return null;
                    }

                    // The play handler is removed so taps during playback do nothing until the
                    // next repeat installs it again.
                    uiMgr.playSound.onClick = null;

                    if(result != Status.RUN)
                    {
                        continue;
                    }


                    // 2. 단어 플레이 안내
                    waitDir++;
                    // The play-start ment's callback stops the ments and releases the wait; a word
                    // tap during the ment can release it earlier by zeroing waitDir.
                    PlayMents(GetMents(parameter, mentRes.mw_spv_play_start_list), () => { StopMents(); --waitDir; });


                    Debug.Log("SceneWordBook.Sequence_MainWordStaffPlayView.3  GetRepeatCount: " + scoreInfo.GetRepeatCount());


                    {
                        while(waitDir != 0)
                        {
                            yield return null;
                        }

                        // The speed timer starts and speed changes are locked for the four-word
                        // playback.
                        uiMgr.topMenu.PlaySpeechSpeedTimer();
                        uiMgr.topMenu.SetEnableSetSpeechSpeed(false);

                        for(int i=0; i<4; i++)
                        {
                            // 단어, 발음해석
                            List<UIWordBookStaffPlayMainWordWord> uiWords = uiMgr.staffPlayMainWord.play.words;
                            List<UIWordBookStaffPlayMainWordTranslation> uiTranslations = uiMgr.staffPlayMainWord.play.translations;

                            // Playback audio names come from GetExampleAudioes, while word taps
                            // look clips up by the word text.
                            List<string> audioes = parameter.mainWordRes.GetExampleAudioes();


                            if(uiWords != null && i < uiWords.Count)
                            {
                                uiWords[i].PlayWord();
                            }

                            if(uiTranslations != null && i < uiTranslations.Count)
                            {
                                uiTranslations[i].Show(() => { });
                            }

                            if(audioes != null && i < audioes.Count)
                            {
                                // 음성 플레이
                                AudioClip audioClip = parameter.FindAudioClip(audioes[i]);
                                if(audioClip != null)
                                {
                                    audioMgr.PlayVoice(audioClip, _speechSpeed);
                                }
                            }

                            {
                                // Each word stays up for at least one second scaled by speed, and
                                // longer while its voice is still playing. At 0.8 the countdown
                                // falls 0.8 per second, giving about 1.25 s; at 1.2 it is about
                                // 0.83 s.
                                float waitTime = 1f;
                                while(waitTime >= 0f || audioMgr.IsPlayVoice())
                                {
                                    waitTime -= Time.deltaTime * _speechSpeed;
                                    yield return null;
                                }
                            }


                            if(uiWords != null && i < uiWords.Count)
                            {
                                uiWords[i].StopWord();
                            }

                            if(uiTranslations != null && i < uiTranslations.Count)
                            {
                                uiTranslations[i].Hide();
                            }


                            // 음성 정지
                            audioMgr.StopPlayVoice();

                            // One frame is yielded after each word is stopped, before the next one
                            // starts.
                            yield return null;
                        }


                        uiMgr.topMenu.SetEnableSetSpeechSpeed(true);
                        uiMgr.topMenu.StopSpeechSpeedTimer();
                    }


                    // NextStep
                    {
                        // The play button is reset so the next repeat waits for a new tap.
                        uiMgr.playSound.playSoundBtn.isOn = false;

                        // The repeat count is raised and stored in dataMgr under scoreKey before
                        // SaveData runs; the star count is raised by one per repeat.
                        scoreInfo.SetRepeatCount(scoreInfo.GetRepeatCount() + 1);

                        // Data Set.
                        App.Inst.dataMgr.SetScoreInfo(scoreKey, scoreInfo);

                        // Progress
                        uiMgr.progress.SetStarCount(scoreInfo.GetRepeatCount());

                        App.Inst.dataMgr.SetStarCount(App.Inst.dataMgr.starCount + 1);

                        ++waitDir;
                        // This time the top-menu star update is awaited through its callback
                        // before saving.
                        uiMgr.topMenu.SetStarCount(
                            App.Inst.dataMgr.starCount,
                            false,
                            () => 
                            {
                                --waitDir;
                            });

                        while(waitDir != 0)
                        {
                            yield return null;
                        }
                    }


                    // reqIsSuccess carries the result of each save out of its callback; it is
                    // reset between the score save and the star save.
                    bool reqIsSuccess = false;

                    // Save
                    waitDir++;
                    StartCoroutine(
                        SaveData(
                            scoreKey,
                            scoreInfo,
                            _isSuccess =>
                            {
                                --waitDir;
                                reqIsSuccess = _isSuccess;
                            }));
                    while(waitDir != 0)
                    {
                        yield return null;
                    }

                    // A failed save ends the step with FINISH_GO_TO_TITLE; `continue` goes to the
                    // loop check, which exits. The counts already raised in dataMgr stay raised.
                    if(reqIsSuccess == false)
                    {
                        result = Status.FINISH_GO_TO_TITLE;
                        continue;
                    }
                    else
                    {
                        reqIsSuccess = false;
                    }


                    // Star 재생 후 Voice 재생

                    waitDir++;
                    // The star count is saved only after the score save has succeeded, so the two
                    // requests run in that order.
                    StartCoroutine(
                        SaveStarCount(
                            App.Inst.dataMgr.starCount,
                            _isSuccess =>
                            {
                                --waitDir;
                                reqIsSuccess = _isSuccess;
                            }));

                    while(waitDir != 0)
                    {
                        yield return null;
                    }

                    if(reqIsSuccess == false)
                    {
                        result = Status.FINISH_GO_TO_TITLE;
                        continue;
                    }
                    


                    // The ment is picked by the new count. A count above 3 matches no case, so
                    // repeats beyond the third play no ment.
                    switch(scoreInfo.GetRepeatCount())
                    {
                        case 1:
                            waitDir++;
                            PlayMents(
                                GetMents(parameter, mentRes.mw_spv_1_star_list),
                                () =>
                                {
                                    --waitDir;
                                });

                            while(waitDir != 0)
                            {
                                yield return null;
                            }
                            break;

                        case 2:
                            waitDir++;
                            PlayMents(GetMents(parameter, mentRes.mw_spv_2_star_list),
                                () => { --waitDir; });

                            while(waitDir != 0)
                            {
                                yield return null;
                            }
                            break;

                        case 3:
                            {
                                // On the third repeat the play button is hidden and Next is shown,
                                // so no further repeat can begin from here.
                                uiMgr.playSound.Hide();

                                ++waitDir;
                                uiMgr.next.Show(() => { --waitDir; });
                                while(waitDir != 0)
                                {
                                    yield return null;
                                }


                                // nextBtn is cleared before the 3-star ment. A Next tap during the
                                // ment sets result, but the sequence leaves only after the ment's
                                // callback.
                                uiMgr.next.nextBtn.isOn = false;
                                waitDir++;
                                PlayMents(GetMents(parameter, mentRes.mw_spv_3_star_list),
                                    () => { --waitDir; });

                                while(waitDir != 0)
                                {
                                    yield return null;
                                }
                            }
                            break;
                    }
                }

                // This yield keeps the loop from spinning within one frame once the repeat count
                // has reached its maximum.
                yield return null;
            }



            // Stops any ment still playing when a handler ended the loop, such as the entry ment.
            StopMents();

            // Clear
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


            // Hide
            waitDir++;
            // The fader is shown and awaited before the views are hidden.
            App.Inst.uiCommonMgr.fader.Show(() => { --waitDir; });
            while(waitDir != 0)
            {
                yield return null;
            }


            foreach(var translation in uiMgr.staffPlayMainWord.play.translations)
            {
                translation.Hide();
            }

            foreach(var words in uiMgr.staffPlayMainWord.play.words)
            {
                words.Hide();
            }

            uiMgr.staffPlayMainWord.play.Hide();

            uiMgr.staffPlayMainWord.Hide();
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

            // The assets loaded at the start are released only after every view is hidden.
            // onResult is invoked last, once on this path.
            parameter.Unload();

            onResult?.Invoke(result);
        }

        /// <summary>
        /// Plays each clip in turn at the current speed while staffRecord progress bars advance
        /// over 0 to 1. Each clip gets an equal share: with 4 clips the share is 0.25, so halfway
        /// through the third clip the bars show 0.5 + 0.5 × 0.25 = 0.625. A null clip is skipped,
        /// but its share is still added.
        /// </summary>
        IEnumerator PlayStudySound(List<AudioClip> s_audioClips)
        {
            Debug.Log("SceneWordBook.PlayStudySound.0");

            float playStepRatio = 1f / s_audioClips.Count;
            float totalPlayProgressRate = 0f;
            for(int playIndex=0; playIndex<s_audioClips.Count; ++playIndex)
            {
                AudioClip audioClip = s_audioClips[playIndex];

                if(audioClip != null)
                {
                    audioMgr.PlayVoice(audioClip, _speechSpeed);

                    // Each clip runs for at least one second; shorter clips are padded to 1 s.
                    float maxTime = audioClip.length > 1f ? audioClip.length : 1f;
                    float curTime = 0f;
                    while(curTime <= maxTime)
                    {
                        float progressRatio = ((curTime / maxTime) * playStepRatio);

                        uiMgr.staffRecord.graph.playSoundGraph.SetProgress(totalPlayProgressRate + progressRatio);
                        uiMgr.staffRecord.graph.word.SetProgress(totalPlayProgressRate + progressRatio);
                        uiMgr.staffRecord.staff.word.SetProgress(totalPlayProgressRate + progressRatio);
                        uiMgr.staffRecord.staff.translation.SetProgress(totalPlayProgressRate + progressRatio);


                        // Time advances scaled by speed, so at 1.2 a 2 s clip takes about 1.67 s.
                        curTime += Time.deltaTime * _speechSpeed;
                        yield return null;
                    }

                    // The voice is stopped once the scaled time has passed, before the share is
                    // added and the next clip starts.
                    audioMgr.StopPlayVoice();
                }

                totalPlayProgressRate += playStepRatio;
            }


            Debug.Log("SceneWordBook.PlayStudySound.1");
        }
        #endregion
    }
}
