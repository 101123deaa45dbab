/*
 * Runs a timed voice review game as a Unity scene: Load creates the audio manager, the two
 * characters and the UI manager, Play starts the PlaySequence coroutine, Stop cancels it and
 * Unload deletes everything again. PlaySequence reads a Review_B_ViewParameter, resets and saves
 * the score record when its repeat count has reached the maximum, loads the view's assets and
 * shows the UI. A frame loop then spawns word items on timers taken from the review data, and
 * switches to recording when the walkie-talkie is clicked. The recording is matched against the
 * visible items by speech recognition, and a good match damages the enemy and awards stars. When
 * the round ends, the sequence shows a graded result, saves the score, fades out and writes the
 * final status to CurStatus. The local counter dirCount acts as a join for every asynchronous UI,
 * animation and save callback, and curMode is shared between the UI click handlers and the loop.
 */
using System;
using System.IO;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.Video;

namespace Phonics
{
    /// <summary>
    /// Follows the SceneBase lifecycle: Load must finish before Play, because PlaySequence uses the
    /// objects that Load creates, and Unload deletes those objects in roughly the reverse order.
    /// </summary>
    public sealed class SceneReviewB : SceneBase
    {
        // =======================================================================
        // enum
        // =======================================================================
        private enum Mode { PLAY, RECORD, EXIT_FORCINGLY }
        // =======================================================================
        // Var
        // =======================================================================
        public AudioMgr audioMgr;
        /// <summary>
        /// Both characters only react to the game. saJa attacks when an item spawns and is hurt
        /// when a spoken word hits an item, while zalreRio is hurt when an item reaches it, attacks
        /// while recording and misfires on a wrong or empty answer.
        /// </summary>
        public Character saJa;
        public Character zalreRio;

        /// <summary>
        /// Holds the panels that PlaySequence drives (bg, container, guage, menu, score,
        /// walkieTalky, record, exit, result), which are shown, wired with callbacks, then unwired
        /// and hidden in that order.
        /// </summary>
        public UIReviewBMgr uiReviewMgr;
        // =======================================================================
        private Coroutine _corPlaySequence;
        // =======================================================================
        // Methods
        // =======================================================================
        public override void Load(Action onFinished)
        {
            // Runs as a coroutine, so onFinished fires one frame after the objects are created
            // rather than inside this call.
            StartCoroutine(LoadSequence(onFinished));
        }

        public override void Unload(Action onFinished)
        {
            // Teardown is also a coroutine, so the caller learns of completion through onFinished
            // one frame later.
            StartCoroutine(UnloadSequence(onFinished));
        }

        public override void Play(object parameter)
        {
            // Base handling runs before the game coroutine starts.
            base.Play(parameter);

            _corPlaySequence = StartCoroutine(PlaySequence(parameter)); // 반드시 SceneLobby의 파라메터가 붙어서 들어오도록 
        }
        public override void Stop()
        {
            // The handle can already be null here, because PlaySequence clears it itself when it
            // ends normally or bails out early.
            if (_corPlaySequence != null)
            {
                // Cancelling only stops the coroutine; handlers already wired to the UI and the
                // panels already shown stay as they are.
                StopCoroutine(_corPlaySequence);
                _corPlaySequence = null;
            }
            base.Stop();

        }
        /// <summary>
        /// One spawnable question: the concatenated example words of one sub-word, paired with that
        /// sub-word's image.
        /// </summary>
        class QuestionInfo
        {
            public string questionWord = string.Empty;
            public Sprite questionSprite;
        }
        //======================================================================
        // 내부함수
        //======================================================================
        private ReviewResData.SpawnIntervalInfo FindSpawnIntervalInfo(ReviewResData reviewRes, float time)
        {
            // Scans the intervals in index order and returns the first non-null one whose
            // untilTime is at least the given elapsed time. Past every threshold it returns the
            // last non-null entry, and with no entries it returns null. Example: untilTime 20, 40,
            // 60 and time 25 gives the second interval, while time 75 gives the third.
            ReviewResData.SpawnIntervalInfo findInterval = null;
            ReviewResData.SpawnIntervalInfo lastInterval = null;
            for (int i = 0; i < reviewRes.GetSpawnIntervalInfoCount(); i++)
            {
                var curInterval = reviewRes.GetSpawnIntervalInfo(i);
                if (curInterval != null)
                {
                    if (findInterval == null)
                    {
                        // Only the first match is kept, because findInterval is never replaced
                        // once set.
                        if (time <= curInterval.untilTime)
                        {
                            findInterval = curInterval;
                        }
                    }
                    // This is updated for every non-null entry, so the fallback is the final one
                    // in the list.
                    lastInterval = curInterval;
                }
            }
            if (findInterval == null)
            {
                return lastInterval;
            }
            else
            {
                return findInterval;
            }
        }
        /// <summary>
        /// Returns the shifted 60 to 100 rate and fills grade and gradeDesc through dataMgr, so the
        /// result screen and the saved score use the same number.
        /// </summary>
        private float CalculateGrade(float maxScore, float totalScore, out string grade, out string gradeDesc)
        {
            // Scales the score's share to 40 points, rounds it to a hundredth of a point, then
            // adds 60, so the rate runs from 60 at zero score to 100 at full score. Example:
            // totalScore 1500 out of 3000 gives 20, and adding 60 makes 80. A maxScore of zero
            // would give NaN or infinity here.
            float rate = Mathf.Round((totalScore / maxScore) * 100.0f * 40.0f) / 100.0f + 60.0f;

            // The grade comes from the shifted rate, so a zero score still falls in the D band of
            // dataMgr's 0 to 100 scale.
            GradeType g = App.Inst.dataMgr.CalculateScoreGrade(rate);
            // The displayed grade is the enum name, except that D is replaced by an ellipsis.
            grade = g.ToString();
            if (g == GradeType.D)
            {
                grade = "...";
            }
            // The description is looked up from the real grade, so a D still gets its own text
            // even though its letter is hidden.
            gradeDesc = App.Inst.dataMgr.GetMentOfGrade(g);
            return rate;
        }
        //======================================================================
        // Sequence
        //======================================================================
        private IEnumerator LoadSequence(Action onFinished)
        {
            // The base load runs first with no callback, so only this method's onFinished reports
            // completion.
            base.Load(null);

            // Creation order: the audio manager first, then both characters, then the UI manager.
            audioMgr.Create();
            saJa.Create();
            zalreRio.Create();
            uiReviewMgr.Create();

            // Waits one frame before reporting that loading is done.
            yield return null;

            if (onFinished != null)
            {
                onFinished.Invoke();
            }
        }
        private IEnumerator UnloadSequence(Action onFinished)
        {
            // Deletes the UI first and the audio manager last, then unloads the base.
            uiReviewMgr.Delete();
            zalreRio.Delete();
            saJa.Delete();

            audioMgr.Delete();

            base.Unload(null);

            yield return null;

            if (onFinished != null)
            {
                onFinished.Invoke();
            }
        }
        /// <summary>
        /// Any path through this coroutine ends by writing a status to CurStatus, either at the
        /// bottom or in the early exit after a failed save, and clears _corPlaySequence at the same
        /// time.
        /// </summary>
        private IEnumerator PlaySequence(object parameter)
        {
            // remainSpawnCount starts as the number of items left to spawn and drops by one per spawn. Once
            // it reaches zero, no more items spawn and the round ends after the board is cleared.
            int remainSpawnCount = 30;
            // Each spawned item can earn at most 100, so the score budget is 30 × 100 = 3000. This
            // is the denominator passed to CalculateGrade.
            float maxScore100 = remainSpawnCount * 100.0f;
            float totalScore = 0.0f;
            // dirCount is raised before each asynchronous call and lowered in that call's
            // callback. The while loops that wait for it to return to zero therefore block until
            // every pending animation or request has finished.
            int dirCount = 0;
            // Collects the outcome, which is copied to CurStatus only after the fade-out and
            // cleanup.
            Status sceneStatus = Status.RUN;

            // Any other parameter type, or null, skips the game and ends with FINISH_ERROR.
            if (parameter != null && parameter is DataMgr.Review_B_ViewParameter)
            {
                DataMgr.Review_B_ViewParameter viewParameter = parameter as DataMgr.Review_B_ViewParameter;
                // The score record is keyed by unit id, review id, curriculum, view type index and
                // the view type at that index, so each view type keeps its own repeat count and
                // score.
                string key = App.Inst.dataMgr.MakeScoreInfoKey(viewParameter.unitResData.id, viewParameter.reviewCCResData.id, viewParameter.curriculumInfo, viewParameter.viewTypeIndex, viewParameter.curriculumInfo.viewTypes[viewParameter.viewTypeIndex]);
                DataMgr.ScoreInfo scoreInfo = App.Inst.dataMgr.GetScoreInfo(key);

                // 2024/2/8 - 점수정보 있으면 지워버림
                if(scoreInfo.GetRepeatCount() == scoreInfo.GetMaxRepeatCount())
                {
                    // Once the repeat count equals its maximum, both the count and the evaluation
                    // score are reset to zero and saved before play begins.
                    scoreInfo.SetRepeatCount(0);
                    scoreInfo.SetEvaluateScore(0);
                    App.Inst.dataMgr.SetScoreInfo(key, scoreInfo);
                    bool reqIsSuccess = false;
                    // The sequence waits on the save's callback alone, through the shared counter.
                    dirCount++;
                    StartCoroutine(SaveData(key, scoreInfo, (_isSuccess) =>
                    {
                        dirCount--;
                        reqIsSuccess = _isSuccess;
                    }));
                    while (dirCount != 0)
                    {
                        yield return null;
                    }
                    // If the reset cannot be saved, the sequence goes to the title and skips asset
                    // loading, the UI and the final status lines below.
                    if (reqIsSuccess == false)
                    {
                        _corPlaySequence = null;
                        CurStatus = Status.FINISH_GO_TO_TITLE;
                        CurStatusParameter = null;
                        yield break;
                    }
                }

                // 타입 설정
                bool isLoadingSuccess = false;
                // Yielding on the inner coroutine waits until the view's images, voices and video
                // have finished loading from the two shared bundles.
                yield return StartCoroutine(viewParameter.Load(SceneBase._imageAB, SceneBase._voiceAB, (_isSuccess) =>
                {
                    isLoadingSuccess = _isSuccess;
                }));

                // A failed load shows nothing and ends with FINISH_ERROR.
                if (isLoadingSuccess)
                {
                    #region 뷰 기본셋팅
                    // The record video clip is assigned before the record panel is ever shown, and
                    // it is cleared again at the end.
                    uiReviewMgr.record.videoPlayer.clip = viewParameter.recordVideoClip;
                    dirCount++;
                    // All six panels animate in at the same time, and each one adds one to the
                    // counter that the loop below waits on.
                    uiReviewMgr.bg.Show(() => { dirCount--; });
                    dirCount++;
                    uiReviewMgr.container.Show(() => { dirCount--; });
                    dirCount++;
                    uiReviewMgr.guage.Show(() => { dirCount--; });
                    dirCount++;
                    uiReviewMgr.menu.Show(() => { dirCount--; });
                    dirCount++;
                    uiReviewMgr.score.Show(() => { dirCount--; });
                    dirCount++;
                    uiReviewMgr.walkieTalky.Show(() => { dirCount--; });
                    #endregion

                    while (dirCount != 0)
                    {
                        yield return null;
                    }

                    // The characters appear only after every panel has finished showing.
                    saJa.Show();
                    zalreRio.Show();

                    #region 게임 데이터 셋팅
                    // This is set only when saving the star count fails. It ends the round and
                    // sends the player to the title.
                    bool isTotalMissed = false;
                    // Set only when the player confirms YES in the exit dialog. It ends the round
                    // and leads to the lobby.
                    bool exitForcingly = false; // 게임진행중 강제종료 했는지 체크
                    // Cleared once all spawns are used up and the board is empty, which is the
                    // normal end of a round.
                    bool isStageActivation = true;
                    // The seconds that voice is actually captured, even though RecordVoice is
                    // given a longer limit of 10.
                    float recordDuration = 3.0f;
                    // Passed to the container as the step count for its items.
                    int maxMoveStep = 6;

                    // 리뷰데이터에서 시간정보
                    float totalGamePlayTime = viewParameter.reviewRes.GetPlayTime();
                    // Counts down by deltaTime only in PLAY mode, so the clock pauses while
                    // recording and while the exit dialog is open.
                    float remainGamePlayTime = totalGamePlayTime;
                    // Both timers start at zero, so the first spawn and the first tick happen on
                    // the first PLAY frame.
                    float spawnTime = 0.0f;
                    float tictocTime = 0.0f;

                    int myMaxHp = viewParameter.reviewRes.GetMyHp();
                    int myHp = myMaxHp;
                    int myDamage = viewParameter.reviewRes.GetMyDamage();

                    int enemyMaxHp = viewParameter.reviewRes.GetEnemyHp();
                    int enemyHp = enemyMaxHp;
                    int enemyDamage = viewParameter.reviewRes.GetEnemyDamage();

                    // The minimum match score a spoken word needs to count as a hit.
                    int attackablePronuncationPercent = viewParameter.reviewRes.GetAttackablePronunciationPercent();
                    // The number of stars added to the global star count for each successful hit.
                    int bonusStarCount = viewParameter.reviewRes.GetBonusStarCount();

                    List<QuestionInfo> questionInfos = new List<QuestionInfo>();
                    if (viewParameter.subWordReses != null)
                    {
                        foreach (var item in viewParameter.subWordReses)
                        {
                            // Sub-words whose example list is null or empty add no question.
                            List<string> exampleWords = item.GetExampleWords();
                            if(exampleWords != null && exampleWords.Count > 0)
                            {
                                string questionWord = string.Empty;
                                foreach (var word in exampleWords)
                                {
                                    // The words are joined with no separator; for example "sh" and
                                    // "ip" become "ship".
                                    questionWord += word;
                                }
                                // The image is found by the sub-word's image name in the assets
                                // that the view parameter loaded.
                                questionInfos.Add(new QuestionInfo() { questionWord = questionWord, questionSprite = viewParameter.FindSprite(item.GetSubWordAllImage()) });
                            }
                        }
                    }
                    // Both energy bars start full (ratio 1), and the score panel shows the saved
                    // global star count rather than a per-round score.
                    uiReviewMgr.container.SetData(maxMoveStep);
                    uiReviewMgr.guage.SetMyEnergy((float)myHp / (float)myMaxHp);
                    uiReviewMgr.guage.SetEnemyEnergy((float)enemyHp / (float)enemyMaxHp);
                    uiReviewMgr.guage.SetTime((int)remainGamePlayTime);
                    uiReviewMgr.score.SetScore(App.Inst.dataMgr.starCount);

                    dirCount++;
                    // The common fader is hidden to reveal the scene, and play waits for that fade
                    // plus half a second.
                    App.Inst.uiCommonMgr.fader.Hide(() =>
                    {
                        dirCount--;
                    });
                    while (dirCount != 0)
                    {
                        yield return null;
                    }

                    yield return new WaitForSeconds(0.5f);


                    // curMode is shared with the click handlers below. They change it from the UI
                    // side, and the loop reads it on each pass.
                    Mode curMode = Mode.PLAY;
                    // EXIT is ignored unless in PLAY mode, so the dialog cannot open during
                    // recording or while it is already open.
                    uiReviewMgr.menu.onClick = (_click) =>
                    {
                        if (_click == UIReviewBMenu.Click.EXIT)
                        {
                            if (curMode == Mode.PLAY)
                            {
                                curMode = Mode.EXIT_FORCINGLY;
                            }
                        }
                    };
                    // ACTIVATING switches to RECORD whatever the current mode, and the loop picks
                    // up the change on its next pass.
                    uiReviewMgr.walkieTalky.onClick = (_click) =>
                    {
                        if (_click == UIReviewBWalkieTalky.Click.ACTIVATING)
                        {
                            curMode = Mode.RECORD;
                        }
                    };

                    // Reacts to item events from the container. SPAWN only plays a sound and
                    // ATTACK does nothing. ATTACKED means an item reached the player's side: it
                    // costs enemyDamage HP and updates the player's bar.
                    uiReviewMgr.container.onEvent = (_eventType, _arrow) =>
                    {
                        switch (_eventType)
                        {
                            case UIReviewBContainer.EventType.SPAWN:
                                {

                                    AudioController.Play("image_pong");
                                    break;
                                }
                            case UIReviewBContainer.EventType.ATTACK:
                                {
                                    break;
                                }
                            case UIReviewBContainer.EventType.ATTACKED:
                                {
                                    AudioController.Play("damage");
                                    // The hurt animation's callback is empty and is not counted,
                                    // so the loop never waits for it.
                                    zalreRio.Hurt((Character _character) =>
                                    {

                                    });
                                    // HP can fall below zero; the main loop stops on any value of
                                    // zero or less.
                                    myHp -= enemyDamage;
                                    uiReviewMgr.guage.SetMyEnergy((float)myHp / (float)myMaxHp);
                                    break;
                                }
                        }
                    };
                    #endregion

                    // The round continues only while none of these end conditions holds: a failed
                    // star save, a confirmed exit, an emptied stage, the time running out, or
                    // either side's HP at zero or below. The loop yields once per pass.
                    while (!isTotalMissed && !exitForcingly && isStageActivation && remainGamePlayTime >= 0.0f && myHp > 0 && enemyHp > 0)
                    {
                        switch (curMode)
                        {
                            case Mode.PLAY:
                                {
                                    // The remaining time is shown truncated; for example 12.7
                                    // seconds displays as 12.
                                    uiReviewMgr.guage.SetTime((int)remainGamePlayTime);
                                    
                                    
                                    if (remainSpawnCount > 0)
                                    {
                                        // 타이머
                                        if (spawnTime <= 0)
                                        {
                                            // The interval is chosen by elapsed time. For example,
                                            // a total of 90 with 60 remaining gives 30 seconds
                                            // played.
                                            var findInfo = FindSpawnIntervalInfo(viewParameter.reviewRes, (totalGamePlayTime - remainGamePlayTime));
                                            // With no interval data, the timers are never reset,
                                            // so this lookup repeats every frame.
                                            if (findInfo != null)
                                            {
                                                // 단어 스폰(랜덤으로 스폰)
                                                spawnTime = findInfo.spawnIntervalTime;
                                                // With no questions, the spawn timer still resets
                                                // but remainSpawnCount is never decreased. In that case the
                                                // round can only end on time, HP or exit.
                                                if (questionInfos.Count > 0)
                                                {
                                                    // The spawn counter is decreased before spawning, so
                                                    // exactly 30 items (the starting value of remainSpawnCount) can
                                                    // appear in one round.
                                                    remainSpawnCount--;
                                                    // Random.Range with integers excludes the upper
                                                    // bound, so any index from 0 to Count−1 can be
                                                    // picked, and the same word can repeat.
                                                    var questionInfo = questionInfos[UnityEngine.Random.Range(0, questionInfos.Count)];
                                                    saJa.Attack((Character _character) =>
                                                    {

                                                    });
                                                    uiReviewMgr.container.SpawnItem(questionInfo.questionWord, questionInfo.questionSprite);
                                                }

                                            }
                                        }
                                        // 째깍 간격
                                        if (tictocTime <= 0)
                                        {
                                            // The tick sound uses the same interval entry as
                                            // spawning but keeps its own timer, so the two can run
                                            // at different rates.
                                            var findInfo = FindSpawnIntervalInfo(viewParameter.reviewRes, (totalGamePlayTime - remainGamePlayTime));
                                            if (findInfo != null)
                                            {
                                                tictocTime = findInfo.tictocIntervalTime;
                                                AudioController.Play("time_tictoc");
                                            }
                                        }
                                        // Both timers run down only while spawns remain.
                                        spawnTime -= Time.deltaTime;
                                        tictocTime -= Time.deltaTime;
                                    }
                                    else
                                    {
                                        // After the last spawn, the round waits until the
                                        // container holds no items before it ends.
                                        if (uiReviewMgr.container.GetItems().Count == 0)
                                        {
                                            isStageActivation = false; // 게임 종료
                                        }
                                    }
                                    remainGamePlayTime -= Time.deltaTime;
                                    break;
                                }
                            case Mode.RECORD:
                                {
                                    #region 마스터 말풍선 사운드 플레이
                                    // Each pass through RECORD runs the whole listen, recognize
                                    // and resolve cycle before the loop advances again.
                                    AudioController.Play("review_b_bomb");
                                    #endregion
                                    #region 음성인식, 선택 판단
                                    // 마스터 행동 : 바리바리 폭탄 먹기
                                    zalreRio.Attack();
                                    // 무전기 버튼 활성화
                                    uiReviewMgr.walkieTalky.Actiactivating();
                                    // 비디오 재생
                                    uiReviewMgr.record.Show(() => { });

                                    #region audio 인풋 실행
                                    // The recorder is given a maximum of 10 seconds, but it is
                                    // stopped after recordDuration.
                                    audioMgr.RecordVoice(10);// 발화 최대시간 입력
                                    #endregion
                                    float recordTime = recordDuration;
                                    // Waits frame by frame until the counter drops below zero, so
                                    // capture lasts a little over 3 seconds.
                                    while (recordTime >= 0.0f)
                                    {
                                        recordTime -= Time.deltaTime;
                                        yield return null;
                                    }
                                    #region audio 인풋 종료
                                    audioMgr.StopRecordVoice();
                                    #endregion
                                    uiReviewMgr.record.Hide(() => { });
                                    // A null clip means nothing was captured, which is treated as
                                    // a wrong answer.
                                    AudioClip recordAudioFile = audioMgr.GetRecordAudioClip();

                                    // 오디오파일이 만들어지면
                                    if (recordAudioFile != null)
                                    {
                                        recordAudioFile = SaveWav.TrimSilence(recordAudioFile, 0.0f);

                                        List<string> recordWords = new List<string>();
                                        // Only items that are shown and not currently acting can
                                        // be answered, so moving or hidden items are skipped.
                                        foreach (var arrow in uiReviewMgr.container.GetItems())
                                        {
                                            if (!arrow.IsActing() && arrow.IsShow())
                                            {
                                                recordWords.Add(arrow.GetQuestion());
                                            }
                                        }
                                        Debug.Log("SceneReviewB.PlaySequence.3.0.1   recordWords: " + string.Join(", ", recordWords));
                                        if (recordWords != null && recordWords.Count > 0)
                                        {
                                            string t_recognizedTxt;
                                            bool t_isSpeechRecognizeDone;

                                            Debug.Log("SceneReviewB.PlaySequence.3.1   recordWords.Count: " + recordWords.Count);

                                            // The file name joins the user id with an upper-case
                                            // GUID and a .wav extension, and the WAV bytes are
                                            // encoded from the trimmed clip.
                                            string voiceFile = App.Inst.dataMgr.userId + "_" + Guid.NewGuid().ToString().ToUpper() + ".wav";
                                            byte[] fileBytesByte;

                                            SaveWav.SaveToMemory(recordAudioFile, out fileBytesByte);

                                            // Silence is attached to the clip after the bytes are
                                            // saved, so only the clip sent to recognition gets the
                                            // padding.
                                            recordAudioFile = SaveWav.AttachSilence(recordAudioFile, 0.0f);


                                            t_isSpeechRecognizeDone = false;
                                            t_recognizedTxt = "";
                                            // Recognition is asynchronous; the callback sets the
                                            // flag that the loop below polls every frame.
                                            App.Inst.speechRecognizeMgr.StartProcessing(recordAudioFile, (resTxt) =>
                                            {
                                                t_isSpeechRecognizeDone = true;
                                                t_recognizedTxt = resTxt;
                                            });

                                            while (t_isSpeechRecognizeDone == false)
                                            {
                                                yield return null;
                                            }

                                            // 비교하는 단어 중 제일 근소한 단어 찾기
                                            float t_bestRatio = 0.0f;
                                            AI.VoiceLog t_bestVLog = null;
                                            string t_bestOrgnWord = "";
                                            for (int i = 0; i < recordWords.Count; i++)
                                            {
                                                var curVLog = AI.SpeechRecognitionAnalysis.VoiceMaxMatchAnalysis(recordWords[i], t_recognizedTxt);
                                                if (curVLog.totalScore >= t_bestRatio)
                                                {
                                                    t_bestRatio = curVLog.totalScore;
                                                    t_bestVLog = curVLog;
                                                    t_bestOrgnWord = recordWords[i];
                                                }
                                            }
                                            Debug.Log("SceneReviewB.PlaySequence.3.2   recordWords.Count: " + recordWords.Count + "  t_bestVLog.score: " + t_bestVLog.totalScore + "  t_bestOrgnWord: " + t_bestOrgnWord);

                                            // A hit needs a best match score of at least
                                            // attackablePronuncationPercent; anything lower is a
                                            // miss.
                                            if (recordWords.Count > 0 && t_bestVLog.totalScore >= attackablePronuncationPercent)
                                            {
                                                bool isSuccess = true;
                                                {
                                                    dirCount++;
                                                    // The container looks the item up by word. A null
                                                    // item in the callback means none was hit, which
                                                    // turns this into a miss.
                                                    uiReviewMgr.container.HurtItem(t_bestOrgnWord, (_arrow) =>
                                                    {
                                                        isSuccess = (_arrow != null) ? true : false;
                                                        dirCount--;
                                                    });
                                                    
                                                    dirCount++;
                                                    // saJa's hurt animation runs alongside the item hit,
                                                    // and the sequence waits for both.
                                                    saJa.Hurt((_character) =>
                                                    {
                                                        dirCount--;
                                                    });
                                                }
                                                while (dirCount != 0)
                                                {
                                                    yield return null;
                                                }
                                                if (isSuccess)
                                                {
                                                    bool reqIsSuccess = false;
                                                    {
                                                        AudioController.Play("review_corr");
                                                        // Adds the raw match score, which the 100-per-item
                                                        // budget in maxScore100 caps for grading.
                                                        totalScore += t_bestVLog.totalScore; // 점수획득
                                                        enemyHp -= myDamage;
                                                        uiReviewMgr.guage.SetEnemyEnergy((float)enemyHp / (float)enemyMaxHp);
                                                        // Stars are added to the global total and shown,
                                                        // then saved at once; the sequence waits for the
                                                        // save to finish.
                                                        App.Inst.dataMgr.SetStarCount(App.Inst.dataMgr.starCount + bonusStarCount);
                                                        uiReviewMgr.score.SetScore(App.Inst.dataMgr.starCount);

                                                        dirCount++;
                                                        StartCoroutine(SaveStarCount(App.Inst.dataMgr.starCount, (_isSuccess) =>
                                                        {
                                                            dirCount--;
                                                            reqIsSuccess = _isSuccess;
                                                        }));
                                                    }
                                                    while (dirCount != 0)
                                                    {
                                                        yield return null;
                                                    }
                                                    // A failed star save ends the round and leads to the
                                                    // title.
                                                    if (reqIsSuccess == false)
                                                    {
                                                        isTotalMissed = true;
                                                    }
                                                }
                                                else
                                                {
                                                    // The word scored high enough, but no item took the
                                                    // hit: the wrong sound plays and the sequence waits
                                                    // for zalreRio's misfire.
                                                    AudioController.Play("review_wrong");
                                                    dirCount++;
                                                    zalreRio.MissFire((_character) =>
                                                    {
                                                        dirCount--;
                                                    });
                                                    while (dirCount != 0)
                                                    {
                                                        yield return null;
                                                    }

                                                }
                                            }
                                            else
                                            {
                                                // The best match was below the threshold, so this is
                                                // a miss handled the same way.
                                                AudioController.Play("review_wrong");
                                                dirCount++;
                                                zalreRio.MissFire((_character) =>
                                                {
                                                    dirCount--;
                                                });
                                                while (dirCount != 0)
                                                {
                                                    yield return null;
                                                }
                                            };
                                        }
                                        else
                                        {
                                            // With no answerable items, the round returns to PLAY
                                            // with no sound and no penalty.
                                            Debug.Log("SceneReviewB.PlaySequence.4   recordWords is empty.");
                                            zalreRio.Idle();
                                            curMode = Mode.PLAY;
                                        }
                                    }
                                    else // 녹음 파일이 없으면
                                    {
                                        // Without a recording, the result counts as a wrong
                                        // answer, with a misfire the sequence waits for.
                                        AudioController.Play("review_wrong");
                                        #region 마스터 행동
                                        dirCount++;
                                        zalreRio.MissFire((_character) =>
                                        {
                                            dirCount--;
                                        });
                                        while (dirCount != 0)
                                        {
                                            yield return null;
                                        }
                                        #endregion
                                    }
                                    #region 무전기 버튼 Off
                                    // Every outcome of the recording ends here: the walkie-talkie
                                    // is switched off, zalreRio idles and the round returns to
                                    // PLAY.
                                    uiReviewMgr.walkieTalky.Deactivating();
                                    #region 마스터 말풍선 Off
                                    zalreRio.Idle();
                                    curMode = Mode.PLAY;
                                    #endregion
                                    #endregion
                                    #endregion
                                    break;
                                }
                            case Mode.EXIT_FORCINGLY:
                                {
                                    // 게임종료하겠냐 묻는 창 띄우기
                                    AudioController.Play("alert");
                                    {
                                        // The dialog's show animation must finish before its click
                                        // handler is installed.
                                        dirCount++;
                                        uiReviewMgr.exit.Show(() =>
                                        {
                                            dirCount--;
                                        });
                                    }
                                    while (dirCount != 0)
                                    {
                                        yield return null;
                                    }

                                    // 1, 2 버튼 눌려질 때까지 보여주기
                                    bool isExitFinished = false;
                                    // Any click closes the dialog, but only YES sets
                                    // exitForcingly, which the while condition then sees.
                                    uiReviewMgr.exit.onClick = _click =>
                                    {
                                        isExitFinished = true;
                                        if (_click == UIReviewBExit.Click.YES)
                                        {
                                            exitForcingly = true;
                                        }
                                    };
                                    while (!isExitFinished)
                                    {
                                        yield return null;
                                    }

                                    // The handler is cleared before hiding, so clicks during the
                                    // hide animation do nothing.
                                    uiReviewMgr.exit.onClick = null;
                                    {
                                        dirCount++;
                                        uiReviewMgr.exit.Hide(() =>
                                        {
                                            dirCount--;
                                        });
                                    }
                                    while (dirCount != 0)
                                    {
                                        yield return null;
                                    }
                                    // With NO, play resumes; with YES, the mode stays
                                    // EXIT_FORCINGLY until the loop condition ends the round.
                                    if (exitForcingly == false)
                                    {
                                        curMode = Mode.PLAY;
                                    }
                                    break;
                                }
                        }

                        yield return null;
                    }
                    // Handlers are cleared so that later UI events no longer change the round's
                    // captured locals.
                    uiReviewMgr.container.onEvent = null;
                    uiReviewMgr.walkieTalky.onClick = null;
                    uiReviewMgr.menu.onClick = null;

                    // The outcome is checked in this order: a failed star save goes to the title,
                    // a normal end shows the result, and a confirmed exit goes to the lobby.
                    if (isTotalMissed)
                    {
                        sceneStatus = Status.FINISH_GO_TO_TITLE;
                    }
                    else
                    {
                        if (exitForcingly == false)
                        {
                            // 결과창 표시
                            bool isResultFinished = false;
                            {
                                // The status defaults to going next. AGAIN on the result screen
                                // changes it to TRY_AGAIN, and a failed save below changes it to
                                // the title.
                                sceneStatus = Status.FINISH_GO_TO_NEXT;
                                AudioController.Play("popup");

                                string grade;
                                string gradeDesc;

                                // A round with no hits still rates 60, because of the offset
                                // inside CalculateGrade.
                                float rateScore = CalculateGrade(maxScore100, totalScore, out grade, out gradeDesc);

                                // The grade is set before the panel animates in, so it appears
                                // already filled.
                                uiReviewMgr.result.SetGrade(grade, gradeDesc);
                                dirCount++;
                                uiReviewMgr.result.Show(() =>
                                {
                                    dirCount--;
                                });

                                while (dirCount != 0)
                                {
                                    yield return null;
                                }

                                isResultFinished = false;
                                // Both buttons close the result screen; only AGAIN changes the
                                // status.
                                uiReviewMgr.result.onClick = _click =>
                                {
                                    switch (_click)
                                    {
                                        case UIReviewBResult.Click.EXIT:
                                            {
                                                isResultFinished = true;
                                                break;
                                            }
                                        case UIReviewBResult.Click.AGAIN:
                                            {
                                                isResultFinished = true;
                                                sceneStatus = Status.TRY_AGAIN;
                                                break;
                                            }
                                    }

                                };
                                while (!isResultFinished)
                                {
                                    yield return null;
                                }

                                // The handler is removed before hiding, so repeated clicks are
                                // ignored.
                                uiReviewMgr.result.onClick = null;
                                dirCount++;
                                uiReviewMgr.result.Hide(() =>
                                {
                                    dirCount--;
                                });
                                while (dirCount != 0)
                                {
                                    yield return null;
                                }

                                

                                // 2024/2/8 - 게임 Play 결과 값 저장하기
                                scoreInfo.SetRepeatCount(scoreInfo.GetRepeatCount() + 1);
                                // The stored score is clamped at zero and then the new rate is
                                // added, so the record sums the rates of all plays. For example, a
                                // stored 80 plus a new 90 gives 170.
                                scoreInfo.SetEvaluateScore(Mathf.Max(0f, scoreInfo.GetEvaluateScore()) + rateScore );
                                // The updated record is put into dataMgr first, then saved
                                // remotely.
                                App.Inst.dataMgr.SetScoreInfo(key, scoreInfo);
                                {
                                    bool reqIsSuccess = false;

                                    dirCount++;
                                    StartCoroutine(SaveData(key, scoreInfo, (_isSuccess) =>
                                    {
                                        dirCount--;
                                        reqIsSuccess = _isSuccess;
                                    }));

                                    while (dirCount != 0)
                                    {
                                        yield return null;
                                    }

                                    // A failed save sends the player to the title even if AGAIN
                                    // was chosen.
                                    if (reqIsSuccess == false)
                                    {
                                        sceneStatus = Status.FINISH_GO_TO_TITLE;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // A confirmed exit skips the result screen and the score save.
                            sceneStatus = Status.FINISH_GO_TO_LOBBY;
                        }
                    }

                    dirCount++;
                    // The fader covers the screen before the scene's objects are cleared and
                    // hidden underneath it.
                    App.Inst.uiCommonMgr.fader.Show(() =>
                    {
                        dirCount--;
                    });

                    while (dirCount != 0)
                    {
                        yield return null;
                    }

                    #region 게임 종료
                    {
                        // Leftover items are removed first, and then the characters and panels are
                        // hidden without waiting for callbacks.
                        uiReviewMgr.container.ClearItems();

                        zalreRio.Hide();
                        saJa.Hide();
                        #region 뷰 감추기
                        uiReviewMgr.walkieTalky.Hide();
                        uiReviewMgr.score.Hide();
                        uiReviewMgr.menu.Hide();
                        uiReviewMgr.guage.Hide();
                        uiReviewMgr.container.Hide();
                        uiReviewMgr.bg.Hide();
                        #endregion
                    }
                    while (dirCount != 0)
                    {
                        yield return null;
                    }

                    // Drops the video clip reference before the view's assets are unloaded.
                    uiReviewMgr.record.videoPlayer.clip = null;

                    // Pairs with the Load at the start, and runs only when that load succeeded.
                    viewParameter.Unload();
                    #endregion
                }
                else
                {
                    // A failed asset load ends with FINISH_ERROR without showing the game.
                    sceneStatus = Status.FINISH_ERROR;
                }
            }
            else
            {
                sceneStatus = Status.FINISH_ERROR;
            }

            // Clearing the handle makes a later Stop do nothing.
            _corPlaySequence = null;
            // The status is published only after the fade-out and cleanup, and no parameter goes
            // with it.
            CurStatus = sceneStatus;
            CurStatusParameter = null;
        }
    }
}
