/*
 * Runs one timed review quiz as a Unity scene. Load and Unload create and delete the scene's
 * audio, UI and quiz managers inside coroutines and call back a frame later. Play starts
 * PlaySequence, which may reset the score record, loads the review assets, shows the UI and polls
 * the quiz controller each frame until its timer drops below zero or the player confirms an exit.
 * After a normal finish it grades the score, shows a result popup and saves the record, then
 * publishes the next status through CurStatus. The counter dirCount is raised before each
 * asynchronous show, hide or save and lowered in its callback, so each wait-for-zero loop joins
 * those calls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Phonics {
    public sealed class SceneReviewA : SceneBase {
        public AudioMgr audioMgr;
        public UIReviewGAMgr uiReviewMgr;
        public ReviewControllerGa uireviewcontrollerGA;

        /// <summary>
        /// Handle of the running PlaySequence, used by Stop to cancel it. Every exit path of
        /// PlaySequence clears it, so Stop does not act on a finished sequence.
        /// </summary>
        private Coroutine _corPlaySequence;

        /// <summary>
        /// PLAY polls the quiz each frame; EXIT_FORCINGLY is set by the menu's exit button and
        /// opens the exit confirmation inside the main loop.
        /// </summary>
        private enum Mode {
            PLAY,RECORD,
            EXIT_FORCINGLY
        }

        public void Start() {
        }

        /// <summary>
        /// The coroutine lets managers be created before onFinished runs one frame later.
        /// </summary>
        public override void Load(System.Action onFinished) {
            StartCoroutine(LoadSequence(onFinished));
        }

        public override void Unload(System.Action onFinished) {
            StartCoroutine(UnloadSequence(onFinished));
        }

        public override void Play(object parameter) {
            Debug.Log("SceneReviewA.Play.0  parameter: "+parameter);
            base.Play(parameter);

            // The handle is kept so Stop can cancel the sequence; the final status is published
            // only at its end.
            _corPlaySequence = StartCoroutine(PlaySequence(parameter));
        }

        /// <summary>
        /// Stopping the sequence means its closing status assignment never runs.
        /// </summary>
        public override void Stop() {
            if(_corPlaySequence != null) {
                StopCoroutine(_corPlaySequence);
                _corPlaySequence = null;
            }

            base.Stop();
        }

        /// <summary>
        /// Returns the first non-null entry whose untilTime is at least time, else the last
        /// non-null entry, or null when there are none. With untilTimes 10, 20 and 30, a time of 15
        /// gives the 20 entry and 40 gives the 30 entry.
        /// </summary>
        private ReviewResData.SpawnIntervalInfo FindSpawnIntervalInfo(ReviewResData reviewRes,float time) {
            ReviewResData.SpawnIntervalInfo outInfo = null;
            ReviewResData.SpawnIntervalInfo lastInfo = null;

            for(int i=0;i<reviewRes.GetSpawnIntervalInfoCount();++i) {
                var info = reviewRes.GetSpawnIntervalInfo(i);

                if(info != null) {
                    // The null check keeps the first match, while lastInfo keeps moving to the
                    // final entry as a fallback.
                    if(outInfo == null && time <= info.untilTime) {
                        outInfo = info;
                    }

                    lastInfo = info;
                }
            }
            if(outInfo==null) {
                return lastInfo;
                
            } else {
                return outInfo;
            }
        }

        /// <summary>
        /// Returns the 60 to 100 percent, which is also the value added to the saved score, and
        /// fills the grade text and its description from the data manager.
        /// </summary>
        private float CalculateGrade(float maxScore,float totalScore,out string grade,out string gradeDesc) {
            // Scales the share to 40 points rounded to a hundredth and adds 60, so a score between
            // 0 and maxScore maps to 60 through 100. For example, 1500 of 3000 gives 50 * 40 = 2000,
            // which rounds to 2000, then 2000 / 100 + 60 = 80. A maxScore of zero makes the ratio
            // non-finite.
            var totalPercent = Mathf.Round((totalScore / maxScore) * 100.0f * 40.0f) / 100.0f + 60.0f;
            var grd = App.Inst.dataMgr.CalculateScoreGrade(totalPercent);

            grade = grd.ToString();
            // A D grade is shown as "..." rather than its letter.
            if(grd == GradeType.D) {
                grade = "...";
            }

            gradeDesc = App.Inst.dataMgr.GetMentOfGrade(grd);

            return totalPercent;
        }

        private IEnumerator LoadSequence(System.Action onFinished) {

            // The base load gets no callback; this coroutine reports completion itself after the
            // managers exist.
            base.Load(null);
            audioMgr.Create();

           
           
            uiReviewMgr.Create();
            uireviewcontrollerGA.Create();
            

            yield return null;
            onFinished?.Invoke();
        }

        private IEnumerator UnloadSequence(System.Action onFinished) {
            
               
            // The UI is deleted before audio, and the base unload runs last, after this scene's
            // own managers are gone.
            uiReviewMgr.Delete();
            
            audioMgr.Delete();
            

            base.Unload(null);

            yield return null;
            onFinished?.Invoke();
        }


        private IEnumerator PlaySequence(object parameter) {
            Debug.Log("SceneReviewA.PlaySequence.0  parameter: " + parameter);
            var curStatus = SceneBase.Status.RUN;
            // Overwritten from the quiz controller after the loop, before any grading uses it.
            var score_maxscore = 30 * 100f; // 최대점수값 
            var score_totalscore = 0f; // 현재점수값
            // Count of pending asynchronous UI or save calls; each wait loop below spins until it
            // returns to zero.
            var dirCount = 0; // 현재 performce 상황 확인

            // Any other parameter type skips play and finishes with FINISH_ERROR.
            if(parameter != null && parameter is DataMgr.Review_A_ViewParameter) {
                var cParam = parameter as DataMgr.Review_A_ViewParameter;
                var key = App.Inst.dataMgr.MakeScoreInfoKey(cParam.unitResData.id, cParam.reviewCCResData.id, cParam.curriculumInfo, cParam.viewTypeIndex, cParam.curriculumInfo.viewTypes[cParam.viewTypeIndex]);
                var scoreInfo = App.Inst.dataMgr.GetScoreInfo(key);
                var reqIsSuccess = false;

                // 점수정보 있으면 지워버림
                if(scoreInfo.GetRepeatCount() == scoreInfo.GetMaxRepeatCount()) {
                    scoreInfo.SetRepeatCount(0);
                    scoreInfo.SetEvaluateScore(0);
                    App.Inst.dataMgr.SetScoreInfo(key, scoreInfo);
                    // Play waits for this save; a failed save ends the scene at the title before
                    // anything is shown.
                    ++dirCount;
                    StartCoroutine(SaveData(key, scoreInfo, (_isSuccess) => { --dirCount; reqIsSuccess = _isSuccess; }));
                    while(dirCount != 0) yield return null;
                    if(!reqIsSuccess) {
                        _corPlaySequence = null;
                        CurStatus = SceneBase.Status.FINISH_GO_TO_TITLE;
                        CurStatusParameter = null;
                        yield break;
                    }
                }

                var curMode = Mode.PLAY;

                // Each of the two shows decrements the counter once, so play continues only after
                // both have finished.
                var onFinished = new System.Action(()=> { --dirCount; });
                var onFinished2 = new System.Action(() => { --dirCount; });

                ++dirCount;
                uiReviewMgr.bg.Show(onFinished);
                ++dirCount;
                uiReviewMgr.menu.Show(onFinished2);

                while(dirCount != 0) yield return null;

                bool isExit = false;
                bool exitForcingly = false;
                // 리뷰 값 불러오기
                var playTime = cParam.reviewRes.GetPlayTime();
                // The timer is replaced each frame by the controller's return value, and the loop
                // ends once it is below zero.
                float timer = playTime;

                var hp = cParam.reviewRes.GetMyHp();
                var damage = cParam.reviewRes.GetMyDamage();
                var enemyHp = cParam.reviewRes.GetEnemyHp();
                var enemyDamage = cParam.reviewRes.GetEnemyDamage();
                var threshold = cParam.reviewRes.GetAttackablePronunciationPercent();

                var bonusStarCount = cParam.reviewRes.GetBonusStarCount();
                var zombieSpeed = cParam.reviewRes.Get_For_A_MovingSpeed();

                // The load callback records RUN or FINISH_ERROR in curStatus. A failed load finishes
                // the scene here with FINISH_ERROR; every path below assigns curStatus again before
                // it is published.
                yield return StartCoroutine(cParam.Load(_imageAB,_voiceAB,(isSuccess) => {curStatus = isSuccess ?Status.RUN:Status.FINISH_ERROR;}));
                if(curStatus == Status.FINISH_ERROR) {
                    _corPlaySequence = null;
                    CurStatus = curStatus;
                    CurStatusParameter = null;
                    yield break;
                }

                // Each sub word's example words are joined with no separator, so ["c","at"]
                // becomes "cat"; entries with null or empty lists add nothing.
                var wordList = new List<string>();
                if(cParam.subWordReses != null) {
                    foreach(var dat in cParam.subWordReses) {
                        var examWords = dat.GetExampleWords();
                        if(examWords != null && examWords.Count > 0) {


                            string combinedWord = string.Empty;
                            foreach(string word in examWords)
                                combinedWord += word;

                            wordList.Add(combinedWord);
                        }
                    }
                }

                ++dirCount;
                // The fader hides, and then a half-second pause follows before the quiz starts.
                App.Inst.uiCommonMgr.fader.Hide(() => { --dirCount; });
                while(dirCount != 0) yield return null;
                
                yield return new WaitForSeconds(0.5f);
                curMode = Mode.PLAY;
                // Exit clicks only count while playing, so clicks during the confirmation dialog
                // are ignored.
                uiReviewMgr.menu.onClick = (_click) => {
                    if(_click == UIReviewAMenu.Click.EXIT) {
                        if(curMode == Mode.PLAY)
                            curMode = Mode.EXIT_FORCINGLY;
                    }
                };

                Debug.Log("Quizdata:  " + string.Join(", ", wordList));
                uireviewcontrollerGA.OnCreate(wordList, cParam);


                while(!isExit && !exitForcingly && timer >= 0) {
                    switch(curMode) {
                        case Mode.PLAY:
                            timer = uireviewcontrollerGA.quizgame();
                            yield return null;
                            break;
                        case Mode.EXIT_FORCINGLY:
                            AudioController.Play("alert");
                            // The controller's gostop is given false while the dialog is open, and
                            // true again if the player declines.
                            ReviewControllerGa.instance.gostop?.Invoke(false);

                            bool isExitFinished = false;
                            ++dirCount;
                            uiReviewMgr.exit.Show(new System.Action(()=> { --dirCount; }));

                            while(dirCount != 0) yield return null;

                            isExitFinished = false;
                            // The handler is attached only after the dialog has finished showing.
                            // It is then detached, so one click answers it; YES sets
                            // exitForcingly, which ends the main loop.
                            uiReviewMgr.exit.onClick = (_click) => {
                                isExitFinished = true;
                                if(_click == UIReviewAExit.Click.YES)
                                    exitForcingly = true;
                            };

                            while(!isExitFinished) yield return null;
                            uiReviewMgr.exit.onClick = null;


                            ++dirCount;
                            uiReviewMgr.exit.Hide(new System.Action(() => { --dirCount; }));

                            while(dirCount != 0) yield return null;

                            // Declining resumes PLAY.
                            if(!exitForcingly) {
                                ReviewControllerGa.instance.gostop?.Invoke(true);
                                curMode = Mode.PLAY;
                            }

                            break;
                    }
                }
                // Both scores are read after the loop on every path and scaled by 100 before
                // grading.
                score_totalscore = uireviewcontrollerGA.scoring() * 100f;

                score_maxscore = uireviewcontrollerGA.maxscorereturn() * 100f;

                uiReviewMgr.menu.onClick = null;
                // A confirmed exit leads to the lobby. Otherwise the run defaults to
                // FINISH_GO_TO_NEXT, shows the result popup and saves the score.
                if(isExit) {
                    curStatus = SceneBase.Status.FINISH_GO_TO_TITLE;
                } else {
                   if(exitForcingly) {
                        curStatus = SceneBase.Status.FINISH_GO_TO_LOBBY;
                    } else {
                        curStatus = SceneBase.Status.FINISH_GO_TO_NEXT;
                        bool isResultFinished = false;

                        AudioController.Play("popup");
                        string grade="",gradeDesc="";
                        var rateScore = CalculateGrade(score_maxscore, score_totalscore,out grade,out gradeDesc);
                        uiReviewMgr.result.SetGrade(grade,gradeDesc);

                        ++dirCount;
                        uiReviewMgr.result.Show(()=> { --dirCount; });
                        while(dirCount != 0) yield return null;

                        isResultFinished = false;
                        // EXIT keeps FINISH_GO_TO_NEXT and AGAIN switches to TRY_AGAIN. Other
                        // click values leave the popup waiting.
                        uiReviewMgr.result.onClick = (_click) => {
                            switch(_click) {
                                case UIReviewAResult.Click.EXIT:
                                isResultFinished = true;
                                    break;
                                case UIReviewAResult.Click.AGAIN:
                                isResultFinished = true;
                                    curStatus = SceneBase.Status.TRY_AGAIN;
                                    break;
                            }
                        };
                        while(!isResultFinished) yield return null;
                        uiReviewMgr.result.onClick = null;
                        ++dirCount;
                        uiReviewMgr.result.Hide(() => { --dirCount; });
                        while(dirCount != 0) yield return null;

                        // 게임 Play 결과 값 저장하기
                        scoreInfo.SetRepeatCount(scoreInfo.GetRepeatCount() + 1);
                        // The percent accumulates on top of the stored score, with a negative
                        // stored value counted as zero. A stored -1 plus 80 gives 80, and a stored
                        // 80 plus 90 gives 170.
                        scoreInfo.SetEvaluateScore(Mathf.Max(0f, scoreInfo.GetEvaluateScore()) + rateScore);
                        App.Inst.dataMgr.SetScoreInfo(key, scoreInfo);
                        ++dirCount;
                        StartCoroutine(SaveData(key, scoreInfo, (_isSuccess) => { --dirCount; reqIsSuccess = _isSuccess; }));
                        while(dirCount != 0) yield return null;
                        // A failed save overrides TRY_AGAIN or FINISH_GO_TO_NEXT with
                        // FINISH_GO_TO_TITLE.
                        if(!reqIsSuccess)
                            curStatus = SceneBase.Status.FINISH_GO_TO_TITLE;
                    }
                        
                }
                ++dirCount;
                // The fader covers the screen before the menu and background hide. Those hides
                // take no callback, so the next wait returns at once.
                App.Inst.uiCommonMgr.fader.Show(()=> { --dirCount; });
                while(dirCount != 0) yield return null;

                uiReviewMgr.menu.Hide();
                uiReviewMgr.bg.Hide();
                while(dirCount != 0) yield return null;

                // Pairs with the cParam.Load call made before play.
                cParam.Unload();
            } else {
                curStatus = SceneBase.Status.FINISH_ERROR;
                
            }

            // The status is published and the handle cleared here, for both the played path and
            // the wrong-parameter path.
            _corPlaySequence = null;
            CurStatus = curStatus;
            CurStatusParameter = null;

            yield break;
        }
    }
}
