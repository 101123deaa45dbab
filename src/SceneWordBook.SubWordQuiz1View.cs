/*
 * Runs one step of the word book scene in which the learner drags a letter tile into the single
 * gap of a quiz word. The coroutine loads the step's images and voices, builds the word with one
 * question mark and a shuffled row of tiles, then installs callbacks on the common menus, the top
 * menu, the picture, the tiles and the next button. All of these callbacks write to one local
 * status that the main loop polls. While status stays RUN and the repeat count is below the
 * maximum, each pass plays a round; a completed round adds a repeat, adds a star and saves both
 * before the next round. A dirCount counter is raised before each animated UI call and lowered in
 * its completion callback, and the coroutine waits for it to reach zero before going on. Once
 * status leaves RUN, it unhooks every callback, fades out, hides the UI, unloads the parameter and
 * reports the final status through onResult.
 */
using static Phonics.DataMgr;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

namespace Phonics
{
    /// <summary>
    /// 학습 씬.
    /// </summary>
    public sealed partial class SceneWordBook : SceneBase
    {
        /// <summary>
        /// onResult is invoked once per run, either just after a failed load or at the end of the
        /// teardown. The values that end the step are FINISH_GO_TO_NEXT, FINISH_GO_TO_LOBBY,
        /// FINISH_GO_TO_LOBBY_CURRICULUM, FINISH_GO_TO_TITLE and FINISH_ERROR.
        /// </summary>
        private IEnumerator Sequence_SubWordQuiz1View(SubWord_Quiz1ViewParameter parameter, string scoreKey, ScoreInfo scoreInfo, System.Action<Status> onResult)
        {
            Debug.Log("SceneWordBook.Sequence_SubWordQuiz1View.0  parameter: " + parameter + "  GetRepeatCount: " + scoreInfo.GetRepeatCount() + "   GetMaxRepeatCount: " + scoreInfo.GetMaxRepeatCount());

            // This ment table record supplies the ment lists played on entering the step, at the
            // start of each round, and after the first, second and third star.
            MentResData mentRes = App.Inst.tableMgr.Find<MentResDataTable>().Find();

            // The canvas is found by name once here. Its render mode is switched later, while a
            // tile is being touched.
            Canvas curCanvas = GameObject.Find("SceneCanvas").GetComponent<Canvas>();

            // Counts animations and ment playbacks that have been started but not yet finished.
            // Every wait loop below spins until it returns to zero, so the calls bracketed by one
            // increment and decrement run in strict sequence.
            int dirCount = 0;
            Status status = Status.RUN;
            // Load reports a single success flag. Success maps to FINISH_GO_TO_NEXT and failure
            // maps to FINISH_ERROR.
            yield return StartCoroutine(parameter.Load(_imageAB, _voiceAB, (_isSuccess) =>
            {
                status = _isSuccess ? Status.FINISH_GO_TO_NEXT : Status.FINISH_ERROR;
            }));

            // On a failed load the caller gets FINISH_ERROR. The method then returns before any UI
            // is shown or any callback is installed.
            if (status != Status.FINISH_GO_TO_NEXT)
            {
                onResult?.Invoke(status);
                yield break;
            }
            // The reset is needed because the success value FINISH_GO_TO_NEXT would otherwise end
            // the main loop before the first round.
            status = Status.RUN;

            // Any common menu or message box still open is closed, so that none of them covers the
            // quiz when it appears.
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

            // The decrement and the next increment sit in the same callback with no yield between
            // them. The counter therefore never reads zero between the two animations, and the
            // wait below lasts until the panel, its progress area and then the picture have all
            // been shown in turn.
            dirCount++; uiMgr.quiz1.Show(() =>
            {
                dirCount--;

                dirCount++; uiMgr.quiz1.progress.Show(() =>
                {
                    dirCount--;

                    uiMgr.quiz1.progress.picture.Show();
                });
                uiMgr.quiz1.result.Hide();
                uiMgr.quiz1.resultMsg.Hide();
            });

            while (dirCount != 0)
            {
                yield return null;
            }

            // The top menu speed display and _speechSpeed are both reset to 1.0 here, so the UI
            // and the playback rate start in agreement for each run.
            uiMgr.topMenu.SetUnitTitleAndCCDisplayName(parameter.unitResData.GetTitle(), parameter.wordCCResData.GetWordDisplayName());
            uiMgr.topMenu.SetStarCount(App.Inst.dataMgr.starCount);
            uiMgr.topMenu.SetEnableSetSpeechSpeed(true);
            uiMgr.topMenu.SetSpeechSpeed(UIWordBookTopMenu.SpeechSpeedType._1_0);
            _speechSpeed = 1.0f;

            uiMgr.progress.SetMode(UIWordBookProgress.Mode.ONE);
            // The star row shows how many rounds of this step are already recorded in scoreInfo.
            uiMgr.progress.SetStarCount(scoreInfo.GetRepeatCount());
            uiMgr.playSound.playSoundBtn.isOn = false;
            uiMgr.recordSound.recordSoundBtn.isOn = false;

            string quizImage = parameter.subWordRes.GetQuiz1Image();
            string quizWord = parameter.subWordRes.GetQuizWord();
            string quizTranslation = parameter.subWordRes.GetTranslation();
            // The table stores the gap as a 1-based position held in a string. For example, with
            // quizWord "cat" and stored value "2", correctWordIndex is 1 and correctWord is "a".
            int correctWordIndex = System.Int32.Parse(parameter.subWordRes.GetQuiz1CorrectWord()) - 1;
            string correctWord = string.Format("{0}", quizWord[correctWordIndex]);
            // The wrong letters and the wrong audio names are read as parallel lists. The touch
            // handler pairs them by index.
            List<string> wrongWords = parameter.subWordRes.GetQuiz1WrongWords();
            string quizAudio = parameter.subWordRes.GetQuizAudio();
            string correctAudio = parameter.subWordRes.GetQuiz1CorrectAudio();
            List<string> wrongAudioes = parameter.subWordRes.GetQuiz1WrongAudioes();

            // The quiz picture and the result panel show the same sprite. The result panel also
            // receives the full word and its translation for the end of a round.
            uiMgr.quiz1.progress.picture.SetPicture(parameter.FindSprite(quizImage));
            uiMgr.quiz1.result.SetInfo(parameter.FindSprite(quizImage), quizWord, quizTranslation);

            List<ShuffleInfo> quizWords = new List<ShuffleInfo>();
            // The correct tile carries the gap's index so a drop can be matched against the
            // question mark with the same index. Wrong tiles use -1, which matches no
            // question mark, so dropping one always counts as wrong.
            quizWords.Add(new ShuffleInfo { correctWordIndex = correctWordIndex, word = correctWord });
            foreach (string wrongWord in wrongWords.Take(uiMgr.quiz1.progress.answers.Count - 1))
            {
                quizWords.Add(new ShuffleInfo { correctWordIndex = -1, word = wrongWord });
            }

            // Draws tiles at random without replacement. Each drawn tile goes to slot
            // quizWords.Count after removal, so with three tiles the slots fill as 2, 1, 0. Only as
            // many wrong letters are taken as leave the correct one a slot, so every tile gets one.
            while (quizWords.Count > 0)
            {
                int rand = Random.Range(0, quizWords.Count);
                ShuffleInfo shuffleInfo = quizWords[rand];
                quizWords.RemoveAt(rand);

                // When there are fewer wrong letters than slots minus one, only the lowest slots
                // are filled. For example, one wrong letter and three slots fills slots 1 and 0,
                // and slot 2 is neither activated nor given a letter here.
                if (quizWords.Count < uiMgr.quiz1.progress.answers.Count)
                {
                    uiMgr.quiz1.progress.answers[quizWords.Count].gameObject.SetActive(true);
                    uiMgr.quiz1.progress.answers[quizWords.Count].SetAnswerInfo(shuffleInfo.word, shuffleInfo.correctWordIndex);
                }
            }

            // The word is built left to right, with the question mark at the gap's position. For
            // "cat" with correctWordIndex 1 this gives c, ?, t. Letters are passed index -1, the
            // same value that marks a tile as wrong.
            for (int i = 0; i < quizWord.Length; ++i)
            {
                if (i == correctWordIndex)
                {
                    uiMgr.quiz1.progress.question.AddQuestionMark();
                }
                else
                {
                    uiMgr.quiz1.progress.question.AddLetter(string.Format("{0}", quizWord[i]), -1);
                }
            }
            uiMgr.quiz1.progress.translation.SetTranslation(quizTranslation);

            // Fading the cover away reveals the fully prepared screen. Callbacks are installed
            // only once the fade has finished.
            dirCount++; App.Inst.uiCommonMgr.fader.Hide(() =>
            {
                dirCount--;
            });

            while (dirCount != 0)
            {
                yield return null;
            }

            // The menu handlers only open and close the common panels. LOG_OUT and QUIT do not end
            // the step directly: they open the message box with an id that the message box handler
            // checks.
            App.Inst.uiCommonMgr.menuMain.onClick = (_click) =>
            {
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

                            // "LOG_OUT" is the id compared on YES in the message box handler.
                            App.Inst.uiCommonMgr.messageBox.SetMessage("LOG_OUT", "지금 로그아웃을 하시면\n다시 시작하셔야 합니다.", "로그아웃 하시겠습니까?");
                            App.Inst.uiCommonMgr.messageBox.Show(() => { });
                        }
                        break;
                    case UIMenuMain.Click.QUIT:
                        {
                            // "QUIT" is the id compared on YES in the message box handler.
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

            App.Inst.uiCommonMgr.menuAbout.onClick = (_click) =>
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
                            // CLOSE on a sub-menu also closes the main menu beneath it. BACK
                            // closes only the sub-menu.
                            App.Inst.uiCommonMgr.menuMain.Hide(() => { });
                            App.Inst.uiCommonMgr.menuAbout.Hide(() => { });
                        }
                        break;
                }
            };

            App.Inst.uiCommonMgr.menuVolume.onClick = (_click) =>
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

            // Volume changes from the menu are accepted but have no effect in this step.
            App.Inst.uiCommonMgr.menuVolume.onVolume = (_volume) =>
            {
                // Do nothing...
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
                            // DETAIL fills the detail panel from the clicked item's date, title
                            // and detail before showing it.
                            App.Inst.uiCommonMgr.menuMessageDetail.SetMessage(_item.date, _item.title, _item.detail);
                            App.Inst.uiCommonMgr.menuMessageDetail.Show(() => { });
                        }
                        break;
                }
            };

            App.Inst.uiCommonMgr.menuMessageDetail.onClick = (_click) =>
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
                            // CLOSE on the detail panel closes the whole stack of three panels:
                            // main menu, message list and detail.
                            App.Inst.uiCommonMgr.menuMain.Hide(() => { });
                            App.Inst.uiCommonMgr.menuMessage.Hide(() => { });
                            App.Inst.uiCommonMgr.menuMessageDetail.Hide(() => { });
                        }
                        break;
                }
            };

            // On YES, the id chosen when the box was opened decides the outcome. A null or empty
            // id falls through to the plain close branch.
            App.Inst.uiCommonMgr.messageBox.onClick = (_msgClick, _id) =>
            {
                AudioController.Play("acti_click");

                switch (_msgClick)
                {
                    case UIMessageBox.Click.YES:
                        {
                            if (!string.IsNullOrEmpty(_id) && _id.Equals("LOG_OUT"))
                            {
                                App.Inst.uiCommonMgr.menuMain.Hide(() => { });
                                // status is set only when the message box has finished hiding, so
                                // logging out ends the main loop after the animation rather than
                                // at the click.
                                App.Inst.uiCommonMgr.messageBox.Hide(() => { status = Status.FINISH_GO_TO_TITLE; });
                            }
                            else if (!string.IsNullOrEmpty(_id) && _id.Equals("QUIT"))
                            {
                                // Quitting calls the application directly and does not pass
                                // through status, so onResult is not reached on this path.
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

            uiMgr.topMenu.onClick = (_click) =>
            {
                AudioController.Play("acti_click");

                switch (_click)
                {
                    // EXIT and CURRICULUM are ignored while the record button is on. Otherwise
                    // they end the step with the matching lobby status.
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
                            App.Inst.uiCommonMgr.menuMain.Show(() => { });
                        }
                        break;
                    // The chosen speed is stored in _speechSpeed, which every PlayVoice call in
                    // this method reads at the moment it plays. It therefore also affects tiles
                    // touched later.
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

            // Only TICK has an effect, playing a tick sound. START and STOP are accepted and
            // ignored.
            uiMgr.topMenu.onSpeechSpeedTimer = (_speechSpeedTimerStatus) =>
            {
                switch (_speechSpeedTimerStatus)
                {
                    case UIWordBookTopMenu.SpeechSpeedTimerStatus.START:
                        {
                        }
                        break;
                    case UIWordBookTopMenu.SpeechSpeedTimerStatus.TICK:
                        {
                            AudioController.Play("time_tictoc");
                        }
                        break;
                    case UIWordBookTopMenu.SpeechSpeedTimerStatus.STOP:
                        {
                        }
                        break;
                }
            };

            // The play and record buttons get no handler in this step, so pressing them does
            // nothing here.
            uiMgr.playSound.onClick = null;

            uiMgr.recordSound.onClick = null;

            // The next button is shown only after the first star. Pressing it marks the button as
            // on and ends the step with FINISH_GO_TO_NEXT.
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

            // The entry ments are started without a completion callback and are not waited for.
            PlayMents(GetMents(parameter, mentRes.sw_q1v_enter_list));
            // Once the repeat count reaches the maximum, each pass only yields a frame. The step
            // then idles until a handler changes status, for example the next button or a top menu
            // exit. With a maximum of 3, the fourth pass after three rounds idles this way.
            while (status == Status.RUN)
            {
                if (scoreInfo.GetRepeatCount() < scoreInfo.GetMaxRepeatCount())
                {
                    Debug.Log("SceneWordBook.Sequence_SubWordQuiz1View.1  parameter: " + parameter + "  GetRepeatCount: " + scoreInfo.GetRepeatCount() + "  GetMaxRepeatCount: " + scoreInfo.GetMaxRepeatCount());

                    if (status != Status.RUN)
                    {
                        continue;
                    }

                    // The star row is refreshed at the start of each round so that it matches the
                    // count saved by the previous round.
                    uiMgr.progress.SetStarCount(scoreInfo.GetRepeatCount());

                    // A later round finds the gap that the last one filled: the word is built again
                    // with its question mark, the used tile comes back and the result hides.
                    if (uiMgr.quiz1.progress.question.HasQuestionMark() == false)
                    {
                        uiMgr.quiz1.progress.question.ClearQuestion();
                        for (int i = 0; i < quizWord.Length; ++i)
                        {
                            if (i == correctWordIndex)
                            {
                                uiMgr.quiz1.progress.question.AddQuestionMark();
                            }
                            else
                            {
                                uiMgr.quiz1.progress.question.AddLetter(string.Format("{0}", quizWord[i]), -1);
                            }
                        }
                        // Only the correct tile carries correctWordIndex, because wrong tiles hold
                        // -1. This brings back the tile that was deactivated after the last
                        // correct drop.
                        uiMgr.quiz1.progress.answers.FindAll(x => x.GetAnswerIndex() == correctWordIndex).ForEach(x => x.gameObject.SetActive(true));
                        uiMgr.quiz1.resultMsg.Hide();
                        uiMgr.quiz1.result.Hide();
                    }

                    // Each round starts with the start ments. The completion callback stops any
                    // remaining ment playback before releasing the wait.
                    dirCount++; PlayMents(GetMents(parameter, mentRes.sw_q1v_play_start_list), () =>
                    {
                        StopMents();

                        dirCount--;
                    });

                    while (dirCount != 0)
                    {
                        yield return null;
                    }

                    // Speed changes are locked for the drag phase and unlocked again after it,
                    // whether the round ends or status changes.
                    uiMgr.topMenu.SetEnableSetSpeechSpeed(false);

                    // Each pass of this loop is one drop attempt. It exits when the word has no
                    // question mark left or when a callback moves status away from RUN.
                    while (uiMgr.quiz1.progress.question.HasQuestionMark())
                    {
                        if (status != Status.RUN)
                        {
                            break;
                        }

                        // These locals are captured by the tile callbacks. DRAG_FINISH writes
                        // them, and the code after the wait below reads them to judge the drop.
                        bool dragFinished = false;
                        UIWordBookQuizAnswer correctAnswer = null;
                        UIWordBookQuizAnswer wrongAnswer = null;
                        UIWordBookQuizQuestion.QuestionMarkInfo targetQustionMarkInfo = null;
                        // Every tile is re-enabled and rebound on each attempt, because all of
                        // them are unbound and disabled again once a drop is judged.
                        for (int i = 0; i < uiMgr.quiz1.progress.answers.Count; ++i)
                        {
                            uiMgr.quiz1.progress.answers[i].EnableDragging(true);
                            uiMgr.quiz1.progress.answers[i].onClick = (_click, _answer) =>
                            {
                                switch (_click)
                                {
                                    case UIWordBookQuizAnswer.Click.TOUCH_BEGAN:
                                        {
                                            // The canvas switches to ScreenSpaceOverlay while a
                                            // tile is held and back to ScreenSpaceCamera on
                                            // TOUCH_ENDED.
                                            curCanvas.renderMode = RenderMode.ScreenSpaceOverlay;

                                            // A wrong letter plays the audio at its position in
                                            // wrongAudioes. Any other letter, including the
                                            // correct one, or a wrong letter with no paired audio,
                                            // plays the clip named by the letter itself. For
                                            // example, with wrongWords o, e and one wrong audio,
                                            // touching e gives index 1, which fails the bound
                                            // check and falls back to a clip named e.
                                            int index = wrongWords.FindIndex(x => x.Equals(_answer.GetAnswerLetter()));
                                            if (index != (-1) && index < wrongAudioes.Count)
                                            {
                                                AudioClip audio = parameter.FindAudioClip(wrongAudioes[index]);
                                                if (audio != null)
                                                {
                                                    audioMgr.PlayVoice(audio, _speechSpeed);
                                                }
                                            }
                                            else
                                            {
                                                AudioClip audio = parameter.FindAudioClip(_answer.GetAnswerLetter());
                                                if (audio != null)
                                                {
                                                    audioMgr.PlayVoice(audio, _speechSpeed);
                                                }
                                            }
                                        }
                                        break;
                                    case UIWordBookQuizAnswer.Click.TOUCH_ENDED:
                                        {
                                            curCanvas.renderMode = RenderMode.ScreenSpaceCamera;
                                        }
                                        break;
                                    case UIWordBookQuizAnswer.Click.DRAG_START:
                                        {
                                            // A new drag clears the previous outcome, so a result
                                            // from an earlier drop cannot carry over into this
                                            // one.
                                            dragFinished = false;
                                            targetQustionMarkInfo = null;
                                            correctAnswer = null;
                                            wrongAnswer = null;
                                        }
                                        break;
                                    case UIWordBookQuizAnswer.Click.DRAG_FINISH:
                                        {
                                            // The flag is set before the drop is classified, and
                                            // the wait loop below notices it on its next frame.
                                            // Dropping anywhere ends the attempt, so the outcome
                                            // is always exactly one of correct or wrong.
                                            dragFinished = true;

                                            string letter = _answer.GetAnswerLetter();
                                            int answerIndex = _answer.GetAnswerIndex();
                                            // Only a tile whose index equals a question mark's
                                            // index can be correct. Even then, its centre
                                            // position must also lie inside that mark's world
                                            // rectangle; otherwise the drop is wrong.
                                            UIWordBookQuizQuestion.QuestionMarkInfo questionMarkInfo = uiMgr.quiz1.progress.question.GetQuestionMarks().Find(x => (answerIndex == x.index));
                                            if (questionMarkInfo != null)
                                            {
                                                // For example, with minUI (100, 200) and maxUI (180,
                                                // 280), a tile centre at (180, 250) counts as inside
                                                // because both edges are included.
                                                questionMarkInfo.questionMark.GetWorldRegion(out Vector3 minUI, out Vector3 maxUI);
                                                Vector3 answerPos = _answer.GetRectTransform().position;
                                                // minUI is treated as the lower-left corner and
                                                // maxUI as the upper-right. The test is inclusive on
                                                // both edges.
                                                if ((minUI.x <= answerPos.x && answerPos.x <= maxUI.x) &&
                                                    (minUI.y <= answerPos.y && answerPos.y <= maxUI.y))
                                                {
                                                    correctAnswer = _answer;
                                                    wrongAnswer = null;
                                                    targetQustionMarkInfo = questionMarkInfo;
                                                }
                                                else
                                                {
                                                    correctAnswer = null;
                                                    wrongAnswer = _answer;
                                                    targetQustionMarkInfo = null;
                                                }
                                            }
                                            else
                                            {
                                                correctAnswer = null;
                                                wrongAnswer = _answer;
                                                targetQustionMarkInfo = null;
                                            }
                                        }
                                        break;
                                }
                            };
                        }
                        // Tapping the picture during an attempt replays the whole-word audio at
                        // the current speed. If the clip is missing, nothing plays.
                        uiMgr.quiz1.progress.picture.onClick = (_click) =>
                        {
                            switch (_click)
                            {
                                case UIWordBookQuizPicture.Click.CLICK:
                                    {
                                        AudioClip quizClip = parameter.FindAudioClip(quizAudio);
                                        if (quizClip != null)
                                        {
                                            audioMgr.PlayVoice(quizClip, _speechSpeed);
                                        }
                                    }
                                    break;
                            }
                        };

                        // The wait ends on a drop or on any status change from a menu, top menu or
                        // next handler. In the second case the locals stay null and neither branch
                        // below runs.
                        while (dragFinished == false)
                        {
                            if (status != Status.RUN)
                            {
                                break;
                            }

                            yield return null;
                        }

                        Debug.Log("SceneWordBook.Sequence_SubWordQuiz1View.2  answers.Count: " + uiMgr.quiz1.progress.answers.Count);

                        // All tiles and the picture are unbound and disabled before the drop is
                        // judged, so nothing can be dragged or tapped while feedback plays.
                        for (int i = 0; i < uiMgr.quiz1.progress.answers.Count; ++i)
                        {
                            uiMgr.quiz1.progress.answers[i].onClick = null;
                            uiMgr.quiz1.progress.answers[i].EnableDragging(false);
                        }
                        uiMgr.quiz1.progress.picture.onClick = null;

                        if (correctAnswer != null && targetQustionMarkInfo != null)
                        {
                            // The correct tile is sent back and hidden, and its letter replaces
                            // the question mark that carries the same index.
                            correctAnswer.GoBack(true);
                            correctAnswer.gameObject.SetActive(false);

                            AudioController.Play("acti_correct");

                            int index = correctAnswer.GetAnswerIndex();
                            string letter = correctAnswer.GetAnswerLetter();
                            uiMgr.quiz1.progress.question.ReplaceQuestionMarkToLetter(index, letter);

                            AudioClip correctClip = parameter.FindAudioClip(correctAudio);
                            if (correctClip != null)
                            {
                                audioMgr.PlayVoice(correctClip, _speechSpeed);

                                // Each voice wait happens only when its clip was found. A missing
                                // clip skips both the sound and the wait.
                                yield return new WaitUntil(() => { return audioMgr.IsPlayVoice() == false; });
                            }

                            if (uiMgr.quiz1.progress.question.HasQuestionMark() == false)
                            {
                                AudioClip quizClip = parameter.FindAudioClip(quizAudio);
                                if (quizClip != null)
                                {
                                    audioMgr.PlayVoice(quizClip, _speechSpeed);

                                    yield return new WaitUntil(() => { return audioMgr.IsPlayVoice() == false; });
                                }
                            }

                            if (uiMgr.quiz1.progress.question.HasQuestionMark() == false)
                            {
                                // The result panel bounces in, and then the message appears 0.1
                                // seconds later. The closing ment and a one-second pause finish
                                // the round before the loop rechecks the question.
                                dirCount++; uiMgr.quiz1.result.Show_Bounce(() =>
                                {
                                    dirCount--;
                                });
                                while (dirCount != 0)
                                {
                                    yield return null;
                                }
                                yield return new WaitForSeconds(0.1f);

                                dirCount++; uiMgr.quiz1.resultMsg.Show(() =>
                                {
                                    dirCount--;
                                });
                                while (dirCount != 0)
                                {
                                    yield return null;
                                }

                                AudioClip ment_greateClip = parameter.FindAudioClip("ment_Great");
                                if (ment_greateClip != null)
                                {
                                    audioMgr.PlayVoice(ment_greateClip, _speechSpeed);

                                    yield return new WaitUntil(() => { return audioMgr.IsPlayVoice() == false; });
                                }

                                yield return new WaitForSeconds(1.0f);
                            }
                        }
                        else if (wrongAnswer != null)
                        {
                            // A wrong tile is sent back and the loop runs another attempt with the
                            // same gap.
                            wrongAnswer.GoBack(false);
                        }

                        // One frame passes between attempts, so fresh handlers are bound on a new
                        // frame after the previous drop.
                        yield return null;
                    }

                    uiMgr.topMenu.SetEnableSetSpeechSpeed(true);

                    // A round counts only if it finished with status still RUN. For example, a
                    // repeat count of 0 becomes 1 and is stored locally under scoreKey, and a
                    // global star count of 12 becomes 13.
                    if (status == Status.RUN)
                    {
                        scoreInfo.SetRepeatCount(scoreInfo.GetRepeatCount() + 1);
                        App.Inst.dataMgr.SetScoreInfo(scoreKey, scoreInfo);

                        uiMgr.progress.SetStarCount(scoreInfo.GetRepeatCount());

                        App.Inst.dataMgr.SetStarCount(App.Inst.dataMgr.starCount + 1);

                        dirCount++; uiMgr.topMenu.SetStarCount(App.Inst.dataMgr.starCount, false, () =>
                        {
                            dirCount--;
                        });
                        while (dirCount != 0)
                        {
                            yield return null;
                        }

                        // The score is saved first and the star count second, and the second save
                        // runs only if the first succeeds. If either save fails, the step ends
                        // with FINISH_GO_TO_TITLE.
                        bool reqIsSuccess = false;

                        dirCount++; StartCoroutine(SaveData(scoreKey, scoreInfo, (_isSuccess) =>
                        {
                            dirCount--;
                            reqIsSuccess = _isSuccess;
                        }));
                        while (dirCount != 0)
                        {
                            yield return null;
                        }

                        if (reqIsSuccess == true)
                        {
                            reqIsSuccess = false;

                            dirCount++; StartCoroutine(SaveStarCount(App.Inst.dataMgr.starCount, (_isSuccess) =>
                            {
                                dirCount--;
                                reqIsSuccess = _isSuccess;
                            }));
                            while (dirCount != 0)
                            {
                                yield return null;
                            }

                            if (reqIsSuccess == true)
                            {
                                // The reaction depends on the new repeat count. Counts above 3
                                // play no ment.
                                switch (scoreInfo.GetRepeatCount())
                                {
                                    case 1:
                                        {
                                            // After the first star, the play button gives way to
                                            // the next button. From then on, the learner may leave
                                            // the step or keep repeating rounds.
                                            uiMgr.playSound.Hide();
                                            dirCount++; uiMgr.next.Show(() =>
                                            {
                                                dirCount--;
                                            });
                                            while (dirCount != 0)
                                            {
                                                yield return null;
                                            }
                                            // The button is reset to off after it appears. The
                                            // next handler sets it to on when pressed.
                                            uiMgr.next.nextBtn.isOn = false;
                                            dirCount++; PlayMents(GetMents(parameter, mentRes.sw_q1v_1_star_list), () =>
                                            {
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
                                            dirCount++; PlayMents(GetMents(parameter, mentRes.sw_q1v_2_star_list), () =>
                                            {
                                                dirCount--;
                                            });
                                            while (dirCount != 0)
                                            {
                                                yield return null;
                                            }
                                        }
                                        break;
                                    case 3:
                                        {
                                            dirCount++; PlayMents(GetMents(parameter, mentRes.sw_q1v_3_star_list), () =>
                                            {
                                                dirCount--;
                                            });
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
                                status = Status.FINISH_GO_TO_TITLE;
                            }
                        }
                        else
                        {
                            status = Status.FINISH_GO_TO_TITLE;
                        }
                    }
                }

                // Yielding once per pass keeps the idle state, when all repeats are done, from
                // looping within a single frame.
                yield return null;
            }

            // Teardown begins by stopping ments and removing every handler set above, so later
            // presses cannot write to the status of this finished run.
            StopMents();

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

            // The fader covers the screen before the panels are hidden, so their removal is not
            // seen.
            dirCount++; App.Inst.uiCommonMgr.fader.Show(() =>
            {
                dirCount--;
            });

            while (dirCount != 0)
            {
                yield return null;
            }

            // Clearing here leaves the question row empty for the next run, because the initial
            // build in that run appends letters without clearing first.
            uiMgr.quiz1.progress.question.ClearQuestion();
            uiMgr.quiz1.resultMsg.Hide();
            uiMgr.quiz1.result.Hide();
            uiMgr.quiz1.progress.picture.Hide();
            uiMgr.quiz1.progress.Hide();
            uiMgr.quiz1.Hide();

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

            // The loaded images and voices are released only after every panel that used them has
            // been hidden.
            parameter.Unload();

            onResult?.Invoke(status);
            yield break;
        }
    }
}
