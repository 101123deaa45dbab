/*
 * Runs one sub-word spelling quiz as a coroutine. Two letters of the quiz word become question
 * marks, and the child drags letters from eight answer slots into them, four candidates per blank.
 * It loads the word's assets, builds the screen and wires handlers for the shared menus and the
 * word-book controls, then loops passes. Each finished pass raises the repeat count, adds a star
 * and saves the score, then the star count. The loop ends when a handler or a failed save moves
 * `status` off RUN. The code then clears every handler, fades out, hides the UI, unloads the
 * assets and reports `status` through `onResult`. `dirCount` and `status` are shared by the
 * coroutine and its lambdas: each animation or voice line raises the counter, its callback lowers
 * it, and the coroutine polls until it is zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics {
    public sealed partial class SceneWordBook : SceneBase {

        // 단어 퀴즈 
        IEnumerator Sequence_SubWordQuiz2View(DataMgr.SubWord_Quiz2ViewParameter parameter, string scoreKey, DataMgr.ScoreInfo scoreInfo, Action<Status> onResult) {

            Debug.Log("SceneWordBook.Sequence_SubWordQuiz2View.0  parameter: " + parameter?.ToString() + "  GetRepeatCount: " + scoreInfo.GetRepeatCount() + "  subWordRes.id: " + parameter.subWordRes.id);

            // The ment record supplies the voice-line lists played on entry, before each pass and
            // after each star count, all fetched through GetMents with this parameter.
            MentResData mentRes = App.Inst.tableMgr.Find<MentResDataTable>().Find();

            // The canvas is captured once so the answer touch handlers can switch its render mode
            // while a letter is held.
            Canvas curCanvas = GameObject.Find("SceneCanvas").GetComponent<Canvas>();

            // Counts animations and voice lines still running. A step raises it before starting
            // one, the completion callback lowers it, and each `while (dirCount > 0)` loop yields
            // frames until every pending callback has fired.
            int dirCount = 0;

            // Shared with every handler below; any value other than RUN ends the inner drag loop,
            // the pass loop and finally the whole sequence.
            Status status = Status.RUN;

            // The load callback borrows FINISH_GO_TO_NEXT as a success marker. On failure the
            // sequence reports FINISH_GO_TO_TITLE at once, before any UI is shown or any handler
            // is assigned.
            yield return StartCoroutine(parameter.Load(_imageAB, _voiceAB, (bool _isSuccess) => {
                status = _isSuccess ? Status.FINISH_GO_TO_NEXT : Status.FINISH_GO_TO_TITLE;
            }));
            if (status != Status.FINISH_GO_TO_NEXT) {
                onResult?.Invoke(status); yield break;
            }

            // Reset because the success marker would otherwise satisfy the pass loop's exit test
            // before the quiz starts.
            status = Status.RUN;

            // Every shared menu and the message box are closed so nothing opened earlier sits over
            // the quiz.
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
            // The record control stays hidden, but its toggle is still read by the top-menu EXIT
            // and CURRICULUM cases; it is set off further down so those exits work.
            uiMgr.recordSound.Hide();
            uiMgr.next.Hide();

            dirCount++;
            // Inside the outer callback the counter drops and is raised again at once for the
            // nested progress animation. Because the coroutine only checks between frames, the
            // wait below lasts until the progress panel has finished showing; the picture is then
            // shown without being waited on.
            uiMgr.quiz2.Show(()=> {
                dirCount--;
                dirCount++;
                uiMgr.quiz2.progress.Show(() => {
                    dirCount--;
                    uiMgr.quiz2.progress.picture.Show();
                });
                uiMgr.quiz2.result.Hide();
                uiMgr.quiz2.resultMsg.Hide();
            });

            while (dirCount > 0)
                yield return null;

            // UIWordBookTopMenu

            uiMgr.topMenu.SetUnitTitleAndCCDisplayName(parameter.unitResData.GetTitle(), parameter.wordCCResData.GetWordDisplayName());
            // The top menu shows the account-wide star total, while the progress bar below shows
            // this word's repeat count.
            uiMgr.topMenu.SetStarCount(App.Inst.dataMgr.starCount);
            uiMgr.topMenu.SetEnableSetSpeechSpeed(true);
            // Both the menu selection and `_speechSpeed` start at 1.0; every PlayVoice call in
            // this sequence passes `_speechSpeed`.
            uiMgr.topMenu.SetSpeechSpeed(UIWordBookTopMenu.SpeechSpeedType._1_0);
            _speechSpeed = 1.0f;

            // UIWordBookProgress
            uiMgr.progress.SetMode(UIWordBookProgress.Mode.ONE);
            uiMgr.progress.SetStarCount(scoreInfo.GetRepeatCount());

            // UIWordBookPlaySound

            uiMgr.playSound.playSoundBtn.isOn = false;

            // UIWordBookRecordSound
            uiMgr.recordSound.recordSoundBtn.isOn = false;

            // UIWordBookQuizPicture
            string quizPictureSpr = parameter.subWordRes.GetQuiz2Image();

            // UIWordBookQuizQuestion
            string question = parameter.subWordRes.GetQuizWord();
            string translation = parameter.subWordRes.GetTranslation();
            // The data gives a 1-based letter position as text, so subtracting one gives a string
            // index: "3" in "cat" becomes index 2, the letter 't'. A non-numeric value makes
            // int.Parse throw, and a position past the word's end makes the indexer below throw.
            int correctWordIndex1 = int.Parse(parameter.subWordRes.GetQuiz2CorrectWord(0)) - 1;
            int correctWordIndex2 = int.Parse(parameter.subWordRes.GetQuiz2CorrectWord(1)) - 1;
            // Formats the single char as a one-letter string so it can be compared with answer
            // letters and the wrong-word strings.
            string correctLetter1 = string.Format("{0}", question[correctWordIndex1]);
            string correctLetter2 = string.Format("{0}", question[correctWordIndex2]);

            // UIWordBookQuizAnswer
            List<string> wrongWords = parameter.subWordRes.GetQuiz2WrongWords();
            string quizAudio = parameter.subWordRes.GetQuizAudio();
            string correctAudio1 = parameter.subWordRes.GetQuiz2CorrectAudio(0);
            string correctAudio2 = parameter.subWordRes.GetQuiz2CorrectAudio(1);
            // Matched to `wrongWords` by position; the touch handler looks up a wrong letter's
            // index and plays the clip at that same index.
            List<string> wrongAudioes = parameter.subWordRes.GetQuiz2WrongAudioes();

            // One sprite serves both the quiz picture and the result card shown after a pass.
            uiMgr.quiz2.progress.picture.SetPicture(parameter.FindSprite(quizPictureSpr));
            uiMgr.quiz2.result.SetInfo(parameter.FindSprite(quizPictureSpr), question, translation);

            // The correct letter carries its blank index, so a drop can be matched to a question
            // mark; the three distractors carry -1.
            List<ShuffleInfo> quizWords1 = new List<ShuffleInfo>();
            quizWords1.Add(new ShuffleInfo { correctWordIndex = correctWordIndex1, word = correctLetter1 });
            for (int i = 0; i < 3; ++i)
                quizWords1.Add(new ShuffleInfo { correctWordIndex = -1, word = wrongWords[i] });

            // Shuffle by random removal: each picked entry goes to the slot numbered by the
            // entries still left, so slots fill 3, 2, 1, 0 in random order. If fewer than four
            // slots exist, the entries aimed past the end are dropped.
            while (quizWords1.Count > 0) {
                int randomIndex = UnityEngine.Random.Range(0, quizWords1.Count);
                ShuffleInfo shuffleInfo = quizWords1[randomIndex];
                quizWords1.RemoveAt(randomIndex);
                int slotIndex = quizWords1.Count;
                if (slotIndex < uiMgr.quiz2.progress.answers.Count) {
                    uiMgr.quiz2.progress.answers[slotIndex].gameObject.SetActive(true);
                    uiMgr.quiz2.progress.answers[slotIndex].SetAnswerInfo(shuffleInfo.word, shuffleInfo.correctWordIndex);
                }
            }

            List<ShuffleInfo> quizWords2 = new List<ShuffleInfo>();
            quizWords2.Add(new ShuffleInfo { correctWordIndex = correctWordIndex2, word = correctLetter2 });
            for (int i = 3; i < 6; ++i)
                quizWords2.Add(new ShuffleInfo { correctWordIndex = -1, word = wrongWords[i] });

            while (quizWords2.Count > 0) {
                int randomIndex = UnityEngine.Random.Range(0, quizWords2.Count);
                ShuffleInfo shuffleInfo = quizWords2[randomIndex];
                quizWords2.RemoveAt(randomIndex);
                // The second group uses the same removal scheme, offset by four, so its letters
                // land in slots 7, 6, 5 and 4.
                int slotIndex = 4 + quizWords2.Count;
                if (slotIndex < uiMgr.quiz2.progress.answers.Count) {
                    uiMgr.quiz2.progress.answers[slotIndex].gameObject.SetActive(true);
                    uiMgr.quiz2.progress.answers[slotIndex].SetAnswerInfo(shuffleInfo.word, shuffleInfo.correctWordIndex);
                }
            }

            // Builds the word row with question marks at the two blank positions and plain letters
            // tagged -1 elsewhere; if both positions are equal, only one question mark appears.
            for (int i = 0; i < question.Length; ++i) {
                if (i == correctWordIndex1 || i == correctWordIndex2)
                    uiMgr.quiz2.progress.question.AddQuestionMark();
                else
                    uiMgr.quiz2.progress.question.AddLetter(string.Format("{0}", question[i]), -1);
            }

            uiMgr.quiz2.progress.translation.SetTranslation(translation);

            // Hiding the fader reveals the prepared screen, and the wait holds input handling
            // until it has faded.
            dirCount++;
            App.Inst.uiCommonMgr.fader.Hide(() => { dirCount--; });

            while (dirCount > 0)
                yield return null;

            // The LOG_OUT and QUIT cases tag the message box with an id; the message-box handler
            // reads that id to decide what YES does.
            App.Inst.uiCommonMgr.menuMain.onClick = (UIMenuMain.Click _click) => {

                AudioController.Play("acti_click");

                switch (_click) {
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
                    // The id strings must match the ones compared in the message-box YES case, or
                    // YES falls through to just closing the menus.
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

            App.Inst.uiCommonMgr.menuAbout.onClick = (UIMenuAbout.Click _click) => {

                AudioController.Play("acti_click");

                switch (_click) {
                    case UIMenuAbout.Click.BACK:
                    App.Inst.uiCommonMgr.menuAbout.Hide(() => { });
                    break;
                    // CLOSE dismisses the whole stack, the About page and the main menu under it,
                    // while BACK removes only the About page.
                    case UIMenuAbout.Click.CLOSE:
                    App.Inst.uiCommonMgr.menuMain.Hide(() => { });
                    App.Inst.uiCommonMgr.menuAbout.Hide(() => { });
                    break;
                }
            };

            App.Inst.uiCommonMgr.menuVolume.onClick = (UIMenuVolume.Click _click) => {

                AudioController.Play("acti_click");

                switch (_click) {
                    case UIMenuVolume.Click.BACK:
                    App.Inst.uiCommonMgr.menuVolume.Hide(() => { });
                    break;
                    case UIMenuVolume.Click.CLOSE:
                    App.Inst.uiCommonMgr.menuMain.Hide(() => { });
                    App.Inst.uiCommonMgr.menuVolume.Hide(() => { });
                    break;
                }
            };

            App.Inst.uiCommonMgr.menuVolume.onVolume = (float _volume) => {
            };

            App.Inst.uiCommonMgr.menuMessage.onClick = (UIMenuMessage.Click _click, UIMenuMessageItem _item) => {

                AudioController.Play("acti_click");

                switch (_click) {
                    case UIMenuMessage.Click.BACK:
                    App.Inst.uiCommonMgr.menuMessage.Hide(() => { });
                    break;
                    case UIMenuMessage.Click.CLOSE:
                    App.Inst.uiCommonMgr.menuMain.Hide(() => { });
                    App.Inst.uiCommonMgr.menuMessage.Hide(() => { });
                    break;
                    // DETAIL copies the clicked item's date, title and detail into the detail page
                    // before showing it over the message list.
                    case UIMenuMessage.Click.DETAIL:
                    App.Inst.uiCommonMgr.menuMessageDetail.SetMessage(_item.date, _item.title, _item.detail);
                    App.Inst.uiCommonMgr.menuMessageDetail.Show(() => { });
                    break;
                }
            };

            App.Inst.uiCommonMgr.menuMessageDetail.onClick = (UIMenuMessageDetail.Click _click) => {
                AudioController.Play("acti_click");
                switch (_click) {
                    case UIMenuMessageDetail.Click.BACK:
                    App.Inst.uiCommonMgr.menuMessageDetail.Hide(() => { });
                    break;
                    // CLOSE from the detail page closes all three layers beneath it: detail,
                    // message list and main menu.
                    case UIMenuMessageDetail.Click.CLOSE:
                    App.Inst.uiCommonMgr.menuMain.Hide(() => { });
                    App.Inst.uiCommonMgr.menuMessage.Hide(() => { });
                    App.Inst.uiCommonMgr.menuMessageDetail.Hide(() => { });
                    break;
                }
            };

            // For LOG_OUT, `status` changes only once the box has finished hiding, so the loops
            // see it on a later frame. QUIT calls App.Inst.Quit without touching `status`. Any
            // other id just closes the main menu and the box, and NO closes only the box.
            App.Inst.uiCommonMgr.messageBox.onClick = (UIMessageBox.Click _msgClick, string _id) => {

                AudioController.Play("acti_click");
                switch (_msgClick) {
                    case UIMessageBox.Click.YES:
                    if (!string.IsNullOrEmpty(_id) && _id.Equals("LOG_OUT")) {
                        App.Inst.uiCommonMgr.menuMain.Hide(() => { });
                        App.Inst.uiCommonMgr.messageBox.Hide(() => {
                            status = Status.FINISH_GO_TO_TITLE;
                        });
                    } else if (!string.IsNullOrEmpty(_id) && _id.Equals("QUIT")) {
                        App.Inst.Quit();
                    } else {
                        App.Inst.uiCommonMgr.menuMain.Hide(() => { });
                        App.Inst.uiCommonMgr.messageBox.Hide(() => { });
                    }
                    break;
                    case UIMessageBox.Click.NO:
                    App.Inst.uiCommonMgr.messageBox.Hide(() => { });
                    break;
                }
            };

            // EXIT and CURRICULUM are ignored while the record toggle is on; otherwise they end
            // the sequence with a lobby status. The speed cases only set `_speechSpeed`, which the
            // next voice played picks up.
            uiMgr.topMenu.onClick = (UIWordBookTopMenu.Click _click) => {

                AudioController.Play("acti_click");

                switch (_click) {
                    case UIWordBookTopMenu.Click.EXIT:
                    if (!uiMgr.recordSound.recordSoundBtn.isOn) {
                        status = Status.FINISH_GO_TO_LOBBY;
                    }
                    break;
                    case UIWordBookTopMenu.Click.CURRICULUM:
                    if (!uiMgr.recordSound.recordSoundBtn.isOn) {
                        status = Status.FINISH_GO_TO_LOBBY_CURRICULUM;
                    }
                    break;
                    case UIWordBookTopMenu.Click.MENU:
                    App.Inst.uiCommonMgr.menuMain.Show(() => { });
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
                }
            };

            // Only TICK plays a sound; START and STOP are accepted and ignored.
            uiMgr.topMenu.onSpeechSpeedTimer = (UIWordBookTopMenu.SpeechSpeedTimerStatus _speechSpeedTimerStatus) => {

                switch (_speechSpeedTimerStatus) {
                    case UIWordBookTopMenu.SpeechSpeedTimerStatus.START:
                    case UIWordBookTopMenu.SpeechSpeedTimerStatus.STOP:
                    break;
                    case UIWordBookTopMenu.SpeechSpeedTimerStatus.TICK:
                    AudioController.Play("time_tictoc");
                    break;
                }
            };

            // The play and record controls get no handler in this quiz.
            uiMgr.playSound.onClick = null;

            uiMgr.recordSound.onClick = null;

            // NEXT marks the button as pressed and ends the pass loop with FINISH_GO_TO_NEXT. The
            // button itself is only shown in the star-one branch after a save.
            uiMgr.next.onClick = (UIWordBookNext.Click _click) => {

                AudioController.Play("acti_click");

                if (_click == UIWordBookNext.Click.NEXT) {
                    uiMgr.next.nextBtn.isOn = true;
                    status = Status.FINISH_GO_TO_NEXT;
                }
            };

            // The entry lines start without a completion callback or wait, so setup continues
            // while they play.
            PlayMents(GetMents(parameter, mentRes.sw_q2v_enter_list));

            // Runs once per frame until `status` leaves RUN. A pass runs only while the repeat
            // count is below the maximum; after that the loop just yields and waits for a handler
            // to set an exit status.
            while (status == Status.RUN) {

                if (scoreInfo.GetRepeatCount() < scoreInfo.GetMaxRepeatCount()) {

                    uiMgr.progress.SetStarCount(scoreInfo.GetRepeatCount());

                    // A later round finds both blanks that the last one filled: the word is built
                    // again with its question marks, the used letters come back and the result hides.
                    if (!uiMgr.quiz2.progress.question.HasQuestionMark()) {
                        uiMgr.quiz2.progress.question.ClearQuestion();
                        for (int i = 0; i < question.Length; ++i) {
                            if (i == correctWordIndex1 || i == correctWordIndex2)
                                uiMgr.quiz2.progress.question.AddQuestionMark();
                            else
                                uiMgr.quiz2.progress.question.AddLetter(string.Format("{0}", question[i]), -1);
                        }
                        // Only slots whose index equals a blank index are shown again, which
                        // restores the two correct letters hidden when they were placed;
                        // distractors are never hidden.
                        uiMgr.quiz2.progress.answers.FindAll(_x => _x.GetAnswerIndex() == correctWordIndex1 || _x.GetAnswerIndex() == correctWordIndex2).ForEach(_x => _x.gameObject.SetActive(true));
                        uiMgr.quiz2.resultMsg.Hide();
                        uiMgr.quiz2.result.Hide();
                    }

                    // The start lines are stopped in their own callback, and dragging is only
                    // enabled once they finish.
                    dirCount++;
                    PlayMents(GetMents(parameter, mentRes.sw_q2v_play_start_list), () => {
                        StopMents();
                        dirCount--;
                    });

                    while (dirCount > 0)
                        yield return null;

                    // Speed changes are locked during the drag phase and re-enabled after it, so
                    // the voices within one pass keep one speed.
                    uiMgr.topMenu.SetEnableSetSpeechSpeed(false);

                    // Each iteration handles exactly one drag, from pick-up to drop. The loop ends
                    // when no question mark is left, or on the next check after `status` changes.
                    while (uiMgr.quiz2.progress.question.HasQuestionMark()) {

                        if (status != Status.RUN)
                            break;

                        // 드래그
                        bool dragFinished = false;
                        // These three are written by the slot handlers on DRAG_START and
                        // DRAG_FINISH and read once the drag wait ends.
                        UIWordBookQuizAnswer correctAnswer = null;
                        UIWordBookQuizAnswer wrongAnswer = null;
                        UIWordBookQuizQuestion.QuestionMarkInfo targetQustionMarkInfo = null;

                        for (int i = 0; i < uiMgr.quiz2.progress.answers.Count; ++i) {

                            uiMgr.quiz2.progress.answers[i].EnableDragging(true);
                            // The same handler is assigned to all slots, including any left
                            // inactive by the shuffle; it receives the slot being touched as
                            // `_answer`.
                            uiMgr.quiz2.progress.answers[i].onClick = (UIWordBookQuizAnswer.Click _click, UIWordBookQuizAnswer _answer) => {
                                switch (_click) {

                                    case UIWordBookQuizAnswer.Click.TOUCH_BEGAN:
                                    // The canvas is in overlay mode while a letter is held and
                                    // back in camera mode once it is released.
                                    curCanvas.renderMode = RenderMode.ScreenSpaceOverlay;
                                    // A distractor plays the clip at its index in `wrongAudioes`,
                                    // using the first match if a letter repeats. A letter not
                                    // found there, or one whose index exceeds the audio list,
                                    // plays a clip looked up by the letter itself.
                                    int wrogAudioIndex = wrongWords.FindIndex(x => x.Equals(_answer.GetAnswerLetter()));
                                    if (wrogAudioIndex != -1 && wrogAudioIndex < wrongAudioes.Count) {
                                        AudioClip audioClip = parameter.FindAudioClip(wrongAudioes[wrogAudioIndex]);
                                        if (audioClip != null)
                                            audioMgr.PlayVoice(audioClip, _speechSpeed);
                                    } else {
                                        AudioClip audioClip = parameter.FindAudioClip(_answer.GetAnswerLetter());
                                        if (audioClip != null)
                                            audioMgr.PlayVoice(audioClip, _speechSpeed);
                                    }
                                    break;

                                    case UIWordBookQuizAnswer.Click.TOUCH_ENDED:
                                    curCanvas.renderMode = RenderMode.ScreenSpaceCamera;
                                    break;

                                    // Clearing the results at pick-up means a new drag never
                                    // reuses the verdict of an earlier drop.
                                    case UIWordBookQuizAnswer.Click.DRAG_START:
                                    dragFinished = false;
                                    targetQustionMarkInfo = null;
                                    correctAnswer = null;
                                    wrongAnswer = null;
                                    break;
                                    // A drop is correct only when its letter's blank exists and
                                    // the slot's world position lies within that question mark's
                                    // world region, edges included. With a region x 100–200 and y
                                    // 50–120, a drop at (150, 80) counts, but one at (210, 80) is
                                    // wrong even for the right letter.
                                    case UIWordBookQuizAnswer.Click.DRAG_FINISH:
                                    dragFinished = true;
                                    string correctLetter = _answer.GetAnswerLetter();
                                    int correctIndex = _answer.GetAnswerIndex();
                                    // A drop counts only if some question mark carries the same
                                    // index as the dragged letter. Wrong letters carry -1,
                                    // so they match no blank unless a question mark also holds -1.
                                    UIWordBookQuizQuestion.QuestionMarkInfo targetQuestionMark = uiMgr.quiz2.progress.question.GetQuestionMarks().Find(_x => {
                                        return (_x.index == correctIndex) ? true : false;
                                    });
                                    if (targetQuestionMark != null) {
                                        Vector3 minUI, maxUI;
                                        targetQuestionMark.questionMark.GetWorldRegion(out minUI, out maxUI);
                                        var _target = _answer.GetRectTransform().position;
                                        if ((minUI.x <= _target.x && _target.x <= maxUI.x) && (minUI.y <= _target.y && _target.y <= maxUI.y)) {
                                            correctAnswer = _answer;
                                            wrongAnswer = null;
                                            targetQustionMarkInfo = targetQuestionMark;
                                        } else {
                                            correctAnswer = null;
                                            wrongAnswer = _answer;
                                            targetQustionMarkInfo = null;
                                        }
                                    } else {
                                        correctAnswer = null;
                                        wrongAnswer = _answer;
                                        targetQustionMarkInfo = null;
                                    }
                                    break;
                                }
                            };
                        }

                        // While a drag is awaited, tapping the picture replays the whole-word
                        // audio at the current speed.
                        uiMgr.quiz2.progress.picture.onClick = (UIWordBookQuizPicture.Click _click) => {
                            switch (_click) {
                                case UIWordBookQuizPicture.Click.CLICK:
                                AudioClip quizPictureAudioClip = parameter.FindAudioClip(quizAudio);
                                if (quizPictureAudioClip != null)
                                    audioMgr.PlayVoice(quizPictureAudioClip, _speechSpeed);
                                break;
                            }
                        };

                        // Leaves when a drop is finished or `status` changes; in the latter case
                        // no result may be set and the outer check breaks the drag loop.
                        while (!dragFinished) {
                            if (status != Status.RUN)
                                break;
                            yield return null;
                        }

                        // All slot handlers and dragging are switched off before feedback plays,
                        // so no drop lands while voices and animations run.
                        for (int i = 0; i < uiMgr.quiz2.progress.answers.Count; ++i) {
                            uiMgr.quiz2.progress.answers[i].onClick = null;
                            uiMgr.quiz2.progress.answers[i].EnableDragging(false);
                        }

                        uiMgr.quiz2.progress.picture.onClick = null;

                        // A correct drop returns the slot, hides it, writes the letter into its
                        // blank and plays that blank's audio, waiting until the voice ends.
                        if (correctAnswer != null && targetQustionMarkInfo != null) {

                            correctAnswer.GoBack(true);

                            correctAnswer.gameObject.SetActive(false);

                            AudioController.Play("acti_correct");

                            int correctAnswerIndex = correctAnswer.GetAnswerIndex();
                            string correctAnswerLetter = correctAnswer.GetAnswerLetter();
                            uiMgr.quiz2.progress.question.ReplaceQuestionMarkToLetter(correctAnswerIndex, correctAnswerLetter);

                            // The clip is chosen by which blank was filled; an index matching
                            // neither blank yields an empty name, and nothing is played whenever
                            // the lookup finds no clip.
                            string correctAnswerAudio = correctAnswerIndex == correctWordIndex1 ? correctAudio1 :
                                                        correctAnswerIndex == correctWordIndex2 ? correctAudio2 : string.Empty;
                            AudioClip correctAnswerAudioClip = parameter.FindAudioClip(correctAnswerAudio);
                            if (correctAnswerAudioClip != null) {
                                audioMgr.PlayVoice(correctAnswerAudioClip, _speechSpeed);
                                yield return new WaitUntil(() => {
                                    bool res = !audioMgr.IsPlayVoice();
                                    return res;
                                });
                            }

                            // Once no question mark remains, the whole word is voiced, the result
                            // card bounces in, its message follows after 0.1 seconds, then the
                            // "ment_Great" clip and a one-second hold.
                            if (!uiMgr.quiz2.progress.question.HasQuestionMark()) {
                                AudioClip quizAudioClip = parameter.FindAudioClip(quizAudio);
                                if (quizAudioClip != null) {
                                    audioMgr.PlayVoice(quizAudioClip, _speechSpeed);
                                    yield return new WaitUntil(() => {
                                        bool res = !audioMgr.IsPlayVoice();
                                        return res;
                                    });
                                }
                            }

                            if (!uiMgr.quiz2.progress.question.HasQuestionMark()) {
                                dirCount++;
                                uiMgr.quiz2.result.Show_Bounce(() => { dirCount--; });

                                while (dirCount > 0)
                                    yield return null;

                                yield return new WaitForSeconds(0.1f);

                                dirCount++;
                                uiMgr.quiz2.resultMsg.Show(() => { dirCount--; });

                                while (dirCount > 0)
                                    yield return null;

                                AudioClip eclamationAudioClip = parameter.FindAudioClip("ment_Great");
                                if (eclamationAudioClip != null) {
                                    audioMgr.PlayVoice(eclamationAudioClip, _speechSpeed);
                                    yield return new WaitUntil(() => {
                                        bool res = !audioMgr.IsPlayVoice();
                                        return res;
                                    });
                                }

                                yield return new WaitForSeconds(1.0f);
                            }

                        } else if (wrongAnswer != null) {
                            // A wrong drop sends the letter back to its slot; the blanks are
                            // unchanged, so the loop asks for another drag.
                            wrongAnswer.GoBack(false);
                        }

                        // Yields one frame before the next drag so the returned slot settles.
                        yield return null;
                    }

                    uiMgr.topMenu.SetEnableSetSpeechSpeed(true);

                    // Rewards only a pass that ended with both blanks filled. For example, with a
                    // maximum of 3 the count goes 0→1→2→3 over three passes, and the fourth check
                    // fails.
                    if (status == Status.RUN) {

                        scoreInfo.SetRepeatCount(scoreInfo.GetRepeatCount() + 1);

                        App.Inst.dataMgr.SetScoreInfo(scoreKey, scoreInfo);

                        uiMgr.progress.SetStarCount(scoreInfo.GetRepeatCount());

                        // The account total grows by one per pass, and its menu animation is
                        // waited on before saving.
                        App.Inst.dataMgr.SetStarCount(App.Inst.dataMgr.starCount + 1);
                        dirCount++;
                        uiMgr.topMenu.SetStarCount(App.Inst.dataMgr.starCount, false, () => {
                            dirCount--;
                        });

                        while (dirCount > 0)
                            yield return null;

                        // One flag serves both saves: the score save runs first, and the
                        // star-count save runs only if that succeeded, with the flag reset before
                        // it.
                        bool reqIsSuccess = false;

                        dirCount++;
                        StartCoroutine(SaveData(scoreKey, scoreInfo, (bool _isSuccess) => {
                            dirCount--;
                            reqIsSuccess = _isSuccess;
                        }));

                        while (dirCount > 0)
                            yield return null;

                        if (reqIsSuccess) {

                            reqIsSuccess = false;

                            dirCount++;
                            StartCoroutine(SaveStarCount(App.Inst.dataMgr.starCount, (bool _isSuccess) => {
                                dirCount--;
                                reqIsSuccess = _isSuccess;
                            }));

                            while (dirCount > 0)
                                yield return null;

                            if (reqIsSuccess) {

                                // The new repeat count picks the praise lines; count one also
                                // hides the play control and shows Next with its toggle reset. Any
                                // count other than 1 to 3 plays nothing here.
                                switch (scoreInfo.GetRepeatCount()) {
                                    case 1:
                                    uiMgr.playSound.Hide();
                                    dirCount++;
                                    uiMgr.next.Show(() => { dirCount--; });

                                    while (dirCount > 0)
                                        yield return null;

                                    uiMgr.next.nextBtn.isOn = false;
                                    dirCount++;
                                    PlayMents(GetMents(parameter, mentRes.sw_q2v_1_star_list), () => {
                                        dirCount--;
                                    });

                                    while (dirCount > 0)
                                        yield return null;

                                    break;

                                    case 2:
                                    dirCount++;
                                    PlayMents(GetMents(parameter, mentRes.sw_q2v_2_star_list), () => {
                                        dirCount--;
                                    });

                                    while (dirCount > 0)
                                        yield return null;

                                    break;

                                    case 3:
                                    dirCount++;
                                    PlayMents(GetMents(parameter, mentRes.sw_q2v_3_star_list), () => {
                                        dirCount--;
                                    });

                                    while (dirCount > 0)
                                        yield return null;

                                    break;
                                }

                            } else {
                                // A failed star-count save, like a failed score save, ends the
                                // sequence toward the title.
                                status = Status.FINISH_GO_TO_TITLE;
                            }
                        } else {
                            status = Status.FINISH_GO_TO_TITLE;
                        }
                    }
                }

                // Yields every frame so the loop does not spin within one frame after the maximum
                // is reached.
                yield return null;
            }

            // Teardown clears every handler assigned above, so their closures over `status` and
            // the quiz data no longer run from later clicks.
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

            // The fader covers the screen first, so the panels below are hidden behind it.
            dirCount++;
            App.Inst.uiCommonMgr.fader.Show(() => { dirCount--; });

            while (dirCount > 0)
                yield return null;

            // The question row is emptied so the next quiz builds its word from scratch.
            uiMgr.quiz2.progress.question.ClearQuestion();

            uiMgr.quiz2.resultMsg.Hide();
            uiMgr.quiz2.result.Hide();
            uiMgr.quiz2.progress.picture.Hide();
            uiMgr.quiz2.progress.Hide();
            uiMgr.quiz2.Hide();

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

            // Assets loaded at the start are released before the final status is passed back to
            // the caller.
            parameter.Unload();

            onResult?.Invoke(status);
        }
    }
}
