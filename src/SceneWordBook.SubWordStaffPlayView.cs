/*
 * Runs one sub-word "staff play" screen as a single coroutine. It loads the word's images and
 * voice, builds the picture and staff UI, and wires every menu and button callback to one local
 * status value. It then loops, letting the learner play the example audio until the saved repeat
 * count reaches its maximum. Each play adds a repeat and a star, saves them locally and then to
 * the server, and plays a spoken message chosen by the new count. The loop ends when a callback or
 * a failed save moves status off RUN. Teardown then clears the callbacks, fades out, hides the UI,
 * unloads the resources and reports status through onResult. A shared counter, dirCount, is raised
 * before each animated show or hide and lowered in its completion callback, and the coroutine
 * yields frames until it falls back to zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    public sealed partial class SceneWordBook : SceneBase
    {
        /// <summary>
        /// Runs on each path so that onResult receives exactly one status: on a load failure it is
        /// called early, otherwise it is called at the very end. The local status is captured by
        /// every lambda below, so a button press changes it and the loop sees the change on its
        /// next frame.
        /// </summary>
        private IEnumerator Sequence_SubWordStaffPlayView(DataMgr.SubWord_StaffPlayViewParameter parameter, string scoreKey, DataMgr.ScoreInfo scoreInfo, System.Action<Status> onResult)
        {
            Debug.Log("SceneWordBook.Sequence_SubWordStaffPlayView.0  parameter: " + parameter + "  GetRepeatCount: " + scoreInfo.GetRepeatCount());

            // Supplies the message lists (enter, play start, one, two and three stars) that
            // GetMents resolves against the parameter.
            MentResData mentRes = App.Inst.tableMgr.Find<MentResDataTable>().Find();

            // Counts pending animations and spoken messages; each wait below spins until it
            // returns to zero.
            int dirCount = 0;

            // 세부 단원 1 단어 보기 데이터 리소스 로드

            Status status = Status.RUN;

            // Load only reports success or failure. Here FINISH_GO_TO_NEXT stands for "loaded",
            // and status is reset to RUN right after the check.
            yield return StartCoroutine(parameter.Load(_imageAB, _voiceAB, _isSuccess =>
            {
                status = (_isSuccess == true) ? Status.FINISH_GO_TO_NEXT : Status.FINISH_GO_TO_TITLE;
            }));

            // When loading fails, FINISH_GO_TO_TITLE is reported before any UI has been changed,
            // and the coroutine stops.
            if (status != Status.FINISH_GO_TO_NEXT)
            {
                onResult?.Invoke(status);
                yield break;
            }

            // 화면 보여주기

            status = Status.RUN;

            // The common overlays start closed and are reopened only through the menu callbacks
            // wired further down.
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

            // Only the play button is available at first; record stays hidden all the time, and
            // Next appears only after the third star.
            uiMgr.playSound.Show();
            uiMgr.recordSound.Hide();
            uiMgr.next.Hide();

            // The container's completion callback drops the counter to zero and then raises it by
            // two for the picture and the staff, all inside the same call. The loop below checks
            // only between frames, so it never sees the brief zero and waits for both children to
            // finish.
            dirCount += 1; uiMgr.staffPlaySubWordBook.Show(() =>
            {
                dirCount -= 1;

                dirCount += 1; uiMgr.staffPlaySubWordBook.picture.Show(() => { dirCount -= 1; });
                dirCount += 1; uiMgr.staffPlaySubWordBook.staff.Show(() => { dirCount -= 1; });
            });
            while (dirCount > 0) { yield return null; }

            // Sets the speed in the UI and in _speechSpeed together, so the displayed speed and
            // the one used for playback agree at 1.0.
            uiMgr.topMenu.SetUnitTitleAndCCDisplayName(parameter.unitResData.GetTitle(), parameter.wordCCResData.GetWordDisplayName());
            uiMgr.topMenu.SetStarCount(App.Inst.dataMgr.starCount, true, null);
            uiMgr.topMenu.SetEnableSetSpeechSpeed(true);
            uiMgr.topMenu.SetSpeechSpeed(UIWordBookTopMenu.SpeechSpeedType._1_0);
            _speechSpeed = 1.0f;

            uiMgr.progress.SetMode(UIWordBookProgress.Mode.THREE);
            // The stars come from the saved repeat count, so a learner returning with two repeats
            // already sees two stars.
            uiMgr.progress.SetStarCount(scoreInfo.GetRepeatCount());

            // Clears the toggles because the loop below polls isOn to detect presses.
            uiMgr.playSound.playSoundBtn.isOn = false;
            uiMgr.recordSound.recordSoundBtn.isOn = false;
            uiMgr.next.nextBtn.isOn = false;

            List<string> words = parameter.subWordRes.GetExampleWords();
            List<string> pitches = parameter.subWordRes.GetExamplePitches();
            string translation = parameter.subWordRes.GetTranslation();
            string audio = parameter.subWordRes.GetExampleAudio();

            Debug.Log("SceneWordBook.Sequence_SubWordStaffPlayView.0.1  img: " + parameter.subWordRes.GetImage());

            uiMgr.staffPlaySubWordBook.picture.pictureImage.SetPicture(parameter.FindSprite(parameter.subWordRes.GetImage()));
            // Words and pitches are passed as parallel lists to build the staff letters, and the
            // translation is built separately.
            uiMgr.staffPlaySubWordBook.staff.word.CreateLetters(words, pitches);
            uiMgr.staffPlaySubWordBook.staff.translation.CreateLetters(translation);

            // The content is filled in before the fader hides, so the learner never sees an empty
            // staff; the picture image itself is revealed only after the fade.
            dirCount += 1; App.Inst.uiCommonMgr.fader.Hide(() => { dirCount -= 1; });
            while (dirCount > 0) { yield return null; }

            dirCount += 1; uiMgr.staffPlaySubWordBook.picture.pictureImage.Show(() => { dirCount -= 1; });
            while (dirCount > 0) { yield return null; }

            // 서브 메뉴 콜백 연결

            App.Inst.uiCommonMgr.menuMain.onClick = (UIMenuMain.Click _click) =>
            {
                // Every menu click plays the click sound. These handlers only open or close
                // overlays, except LOG_OUT and QUIT, which go through the message box.
                AudioController.Play("acti_click");

                switch (_click)
                {
                    case UIMenuMain.Click.ABOUT:
                        {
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

                            // The id "LOG_OUT" set here is what messageBox.onClick matches to
                            // decide what YES means.
                            App.Inst.uiCommonMgr.messageBox.SetMessage("LOG_OUT", "지금 로그아웃을 하시면\n다시 시작하셔야 합니다.", "로그아웃 하시겠습니까?");
                            App.Inst.uiCommonMgr.messageBox.Show(() => { });
                        }
                        break;

                    case UIMenuMain.Click.QUIT:
                        {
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

            App.Inst.uiCommonMgr.menuAbout.onClick = (UIMenuAbout.Click _click) =>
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

            App.Inst.uiCommonMgr.menuVolume.onClick = (UIMenuVolume.Click _click) =>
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

            // Volume changes lead to no action on this screen.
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
                            App.Inst.uiCommonMgr.menuMessageDetail.SetMessage(_item.date, _item.title, _item.detail);
                            App.Inst.uiCommonMgr.menuMessageDetail.Show(() => { });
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
                            App.Inst.uiCommonMgr.menuMessageDetail.Hide(() => { });
                        }
                        break;

                    case UIMenuMessageDetail.Click.CLOSE:
                        {
                            App.Inst.uiCommonMgr.menuMain.Hide(() => { });
                            App.Inst.uiCommonMgr.menuMessage.Hide(() => { });
                            App.Inst.uiCommonMgr.menuMessageDetail.Hide(() => { });
                        }
                        break;
                }
            };

            App.Inst.uiCommonMgr.messageBox.onClick = (UIMessageBox.Click _msgClick, string _id) =>
            {
                AudioController.Play("acti_click");

                switch (_msgClick)
                {
                    case UIMessageBox.Click.YES:
                        {
                            // For LOG_OUT, status changes only after the message box has finished
                            // hiding, so the loop leaves on a later frame. QUIT calls
                            // App.Inst.Quit directly. Any other id just closes the main menu and
                            // the box.
                            if (string.IsNullOrEmpty(_id) == false && _id.Equals("LOG_OUT") == true)
                            {
                                App.Inst.uiCommonMgr.menuMain.Hide(() => { });
                                App.Inst.uiCommonMgr.messageBox.Hide(() =>
                                {
                                    status = Status.FINISH_GO_TO_TITLE;
                                });
                            }
                            else if (string.IsNullOrEmpty(_id) == false && _id.Equals("QUIT") == true)
                            {
                                App.Inst.Quit();
                            }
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

            uiMgr.topMenu.onClick = (UIWordBookTopMenu.Click _click) =>
            {
                // EXIT, CURRICULUM and MENU are ignored while the record toggle is on. On this
                // screen that toggle is cleared and never set, so they always act. The speed
                // buttons only change _speechSpeed, which is read when the next play starts.
                AudioController.Play("acti_click");

                switch (_click)
                {
                    case UIWordBookTopMenu.Click.EXIT:
                        {
                            if (uiMgr.recordSound.recordSoundBtn.isOn == false)
                            {
                                status = Status.FINISH_GO_TO_LOBBY;
                            }
                        }
                        break;

                    case UIWordBookTopMenu.Click.CURRICULUM:
                        {
                            if (uiMgr.recordSound.recordSoundBtn.isOn == false)
                            {
                                status = Status.FINISH_GO_TO_LOBBY_CURRICULUM;
                            }
                        }
                        break;

                    case UIWordBookTopMenu.Click.MENU:
                        {
                            if (uiMgr.recordSound.recordSoundBtn.isOn == false)
                            {
                                App.Inst.uiCommonMgr.menuMain.Show(() => { });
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

            uiMgr.topMenu.onSpeechSpeedTimer = (UIWordBookTopMenu.SpeechSpeedTimerStatus _speechSpeedTimerStatus) =>
            {
                // The click sound plays for every timer event, including each TICK, which also
                // plays its own tick sound.
                AudioController.Play("acti_click");

                switch (_speechSpeedTimerStatus)
                {
                    case UIWordBookTopMenu.SpeechSpeedTimerStatus.TICK:
                        {
                            AudioController.Play("time_tictoc");
                        }
                        break;

                    case UIWordBookTopMenu.SpeechSpeedTimerStatus.START:
                    case UIWordBookTopMenu.SpeechSpeedTimerStatus.STOP:
                        {
                        }
                        break;
                }
            };

            // No play handler exists until a round begins, so presses made before then are
            // ignored.
            uiMgr.playSound.onClick = null;

            uiMgr.recordSound.onClick = null;

            uiMgr.next.onClick = (UIWordBookNext.Click _click) =>
            {
                AudioController.Play("acti_click");

                switch (_click)
                {
                    case UIWordBookNext.Click.NEXT:
                        {
                            // Marking the Next toggle and setting status ends the main loop on its
                            // next check.
                            uiMgr.next.nextBtn.isOn = true;

                            status = Status.FINISH_GO_TO_NEXT;
                        }
                        break;
                }
            };

            // Not awaited, so the entry message may still be playing when the loop starts;
            // StopMents in teardown cuts it off.
            PlayMents(GetMents(parameter, mentRes.sw_spv_enter_list));

            // 워드 보기를 반복한다
            while (status == Status.RUN)
            {
                // 3번 반복이 남으면

                if (scoreInfo.GetRepeatCount() < scoreInfo.GetMaxRepeatCount())
                {
                    // A round runs only while the saved count is below the maximum. If
                    // GetMaxRepeatCount returns 3, rounds run at counts 0, 1 and 2; at 3 the loop
                    // just yields each frame until Next or a menu action changes status.
                    uiMgr.progress.SetStarCount(scoreInfo.GetRepeatCount());

                    AudioController.Play("acti_click");

                    // 교육 컨텐츠 선생님 음성 듣기 버튼 누를 때까지 대기

                    uiMgr.playSound.onClick = (UIWordBookPlaySound.Click _click) =>
                    {
                        // The handler only turns the toggle on; the polling loop below does the
                        // waiting.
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

                    // Also stops waiting when a menu action (exit, curriculum or logout) changes
                    // status before play is pressed.
                    while (uiMgr.playSound.playSoundBtn.isOn == false)
                    {
                        if (status != Status.RUN)
                        {
                            break;
                        }

                        yield return null;
                    }

                    // Removed so that presses during playback can't start a second round.
                    uiMgr.playSound.onClick = null;

                    if (status != Status.RUN)
                    {
                        // Jumps back to the while condition, which is now false, so control
                        // reaches teardown.
                        continue;
                    }

                    // The completion callback stops the messages and then releases the counter, so
                    // the clip below never overlaps with them.
                    dirCount += 1; PlayMents(GetMents(parameter, mentRes.sw_spv_play_start_list), () => { StopMents(); dirCount -= 1; });

                    Debug.Log("SceneWordBook.Sequence_SubWordStaffPlayView.3  GetRepeatCount: " + scoreInfo.GetRepeatCount());

                    while (dirCount > 0) { yield return null; }

                    // 진행 바 분위기 출력하며 음성 출력하기
                    {
                        // Speed selection is disabled while the bar runs, so _speechSpeed stays
                        // fixed for this clip.
                        uiMgr.topMenu.PlaySpeechSpeedTimer();
                        uiMgr.topMenu.SetEnableSetSpeechSpeed(false);

                        // When the clip is not found, nothing is played and the bar runs the
                        // 1 second minimum.
                        AudioClip audioClip = parameter.FindAudioClip(audio);

                        if (audioClip != null)
                        {
                            audioMgr.PlayVoice(audioClip, _speechSpeed);
                        }

                        // The bar's length is at least one second: a 2.4 s clip gives 2.4, while a
                        // 0.6 s clip or a missing clip gives 1.0.
                        float maxWaitTime = Mathf.Max(audioClip != null ? audioClip.length : 0f, 1.0f);
                        float curWaitTime = 0.0f;

                        while (curWaitTime < maxWaitTime)
                        {
                            // The fraction runs from 0 up to just under 1; the bar is set back to
                            // 0 after the pause.
                            uiMgr.staffPlaySubWordBook.staff.SetProgress((curWaitTime / maxWaitTime));
                            // Scaling by speed makes the real duration maxWaitTime / _speechSpeed:
                            // at 1.2, a 2.4 s bar fills in 2.0 s, and at 0.8 it takes 3.0 s.
                            curWaitTime += Time.deltaTime * _speechSpeed;

                            yield return null;
                        }

                        // 0.5초 여유를 주면서 정지하기

                        audioMgr.StopPlayVoice();
                        // A half-second pause after the voice stops, before the bar resets and
                        // speed selection is enabled again.
                        yield return new WaitForSeconds(0.5f);

                        uiMgr.staffPlaySubWordBook.staff.SetProgress(0);
                        uiMgr.topMenu.SetEnableSetSpeechSpeed(true);
                        uiMgr.topMenu.StopSpeechSpeedTimer();
                    }

                    // 재생 버튼을 해제한다
                    uiMgr.playSound.playSoundBtn.isOn = false;

                    // 반복 횟수 증가시킨다
                    scoreInfo.SetRepeatCount(scoreInfo.GetRepeatCount() + 1);

                    // 로컬에 저장한다
                    App.Inst.dataMgr.SetScoreInfo(scoreKey, scoreInfo);

                    // 진행 별 갯 수
                    uiMgr.progress.SetStarCount(scoreInfo.GetRepeatCount());

                    // 내 별 개 수 증가시킨다
                    App.Inst.dataMgr.SetStarCount(App.Inst.dataMgr.starCount + 1);

                    // 내 별 개 수 보여주기
                    dirCount += 1; uiMgr.topMenu.SetStarCount(App.Inst.dataMgr.starCount, false, () => { dirCount -= 1; });
                    // By this point the repeat count and star count are already saved locally, so
                    // they keep the new values even if the server calls below fail.
                    while (dirCount > 0) { yield return null; }

                    // Reused for two server calls in sequence; it is cleared before the second so
                    // the first call's true can't be read as the second's result.
                    bool reqIsSuccess = false;

                    // 워드 보기 에서는 점수 저장할 일이 없지만 나머지 학습에서 일괄적으로 서버에 저장하는 함수를 호출하므로 의미 없는 점수 데이터를 저장한다.
                    dirCount += 1; StartCoroutine(SaveData(scoreKey, scoreInfo, _isSuccess => { dirCount -= 1; reqIsSuccess = _isSuccess; }));
                    while (dirCount > 0) { yield return null; }

                    // 서버에 새로운 별 갯수 갱신하기
                    if (reqIsSuccess == true)
                    {
                        reqIsSuccess = false;

                        // Sent only after the score save succeeds, with the star count that was
                        // just increased locally.
                        dirCount += 1; StartCoroutine(SaveStarCount(App.Inst.dataMgr.starCount, _isSuccess => { dirCount -= 1; reqIsSuccess = _isSuccess; }));
                        while (dirCount > 0) { yield return null; }

                        // 서버에 갱신이 완료되면
                        if (reqIsSuccess == true)
                        {
                            // 반복 횟수에 따라 멘트를 출력한다
                            switch (scoreInfo.GetRepeatCount())
                            {
                                // 원어민 음성: 별 하나 받았어요. 별 저금통에 넣어볼까요?
                                case 1: { dirCount += 1; PlayMents(GetMents(parameter, mentRes.sw_spv_1_star_list), () => { dirCount -= 1; }); while (dirCount > 0) { yield return null; } break; }

                                // 원어민 음성: 별 둘 받았어요. 별 저금통에 넣어볼까요?
                                case 2: { dirCount += 1; PlayMents(GetMents(parameter, mentRes.sw_spv_2_star_list), () => { dirCount -= 1; }); while (dirCount > 0) { yield return null; } break; }

                                // 원어민 음성: 별 세 개를 모두 받았어요. 별 저금통에 넣어볼까요?
                                case 3:
                                    {
                                        // 넥스트 보이기

                                        uiMgr.playSound.Hide();
                                        // On the third repeat the play button is hidden and Next
                                        // is shown, so the learner moves on through Next rather
                                        // than by playing again.
                                        dirCount += 1; uiMgr.next.Show(() => { dirCount -= 1; });
                                        while (dirCount > 0) { yield return null; }

                                        // Cleared before the message so that only a real Next
                                        // press, which sets it true, can end the screen.
                                        uiMgr.next.nextBtn.isOn = false;

                                        dirCount += 1; PlayMents(GetMents(parameter, mentRes.sw_spv_3_star_list), () => { dirCount -= 1; });
                                        while (dirCount > 0) { yield return null; }
                                    }
                                    break;
                            }
                        }
                        else
                        {
                            // A failed star save sends the learner to the title screen.
                            status = Status.FINISH_GO_TO_TITLE;
                        }
                    }
                    else
                    {
                        // A failed score save also sends the learner to the title screen, and the
                        // star update is skipped.
                        status = Status.FINISH_GO_TO_TITLE;
                    }
                }

                // Yields every pass so that, once repeats are used up, the idle loop waits one
                // frame at a time instead of spinning.
                yield return null;
            }

            // 씬 마무리 하기

            StopMents();

            // Every handler is cleared so later clicks can't change the captured status of this
            // finished run.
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

            // The fader covers the screen before anything is hidden, so the learner never sees the
            // screen being taken apart.
            dirCount += 1; App.Inst.uiCommonMgr.fader.Show(() => { dirCount -= 1; });
            while (dirCount > 0) { yield return null; }

            // Clears the staff and picture content before the panels are hidden.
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

            // All common overlays are closed whichever one was open when the loop ended.
            App.Inst.uiCommonMgr.messageBox.Hide();
            App.Inst.uiCommonMgr.menuMessageDetail.Hide();
            App.Inst.uiCommonMgr.menuMessage.Hide();
            App.Inst.uiCommonMgr.menuVolume.Hide();
            App.Inst.uiCommonMgr.menuAbout.Hide();
            App.Inst.uiCommonMgr.menuMain.Hide();

            // Resources are unloaded only after every view that used them has been hidden.
            parameter.Unload();

            // Reports the status that ended the loop: NEXT, LOBBY, LOBBY_CURRICULUM or TITLE.
            onResult?.Invoke(status);
        }
    }
}
