/*
 * Runs the word-book scene: Load and Unload create or delete the audio and UI managers in a
 * coroutine and then call the caller's callback, and Play starts PlaySequence. PlaySequence
 * repeatedly asks the data manager for the activated list of scene parameters and runs each one in
 * order through a Sequence_ coroutine chosen by the parameter's runtime type. Each of those
 * coroutines reports a SceneBase.Status back through a callback, and that status decides whether
 * to continue, advance to the next parameter set or finish. The remaining helpers play voice
 * prompts ("ments") with the speech bubble, build the curriculum list for a lobby unit item, show
 * the spelling pop-up and the video pop-up, and collect prompt clips from the ment table.
 * _corPlaySequence and _corMent hold the running coroutines so Stop and StopMents can cancel them.
 */
using System.Collections;
using System.Collections.Generic;
 
using UnityEngine;
 

namespace Phonics
{
    public sealed partial class SceneWordBook : SceneBase
    {
        /// <summary>
        /// Both managers are created in LoadSequence and deleted in UnloadSequence, so they must be
        /// assigned before Load is called and are used by every helper below.
        /// </summary>
        public AudioMgr audioMgr;
        public UIWordBookMgr uiMgr;

        /// <summary>
        /// Set true by waitForVideoPopUp, whose wait loop keeps running until this flag becomes
        /// false again.
        /// </summary>
        bool hasVideo = false;

        /// <summary>
        /// Handle of the running PlaySequence, kept so Stop can cancel it; PlaySequence clears it
        /// itself when it ends normally.
        /// </summary>
        private Coroutine _corPlaySequence;
        /// <summary>
        /// Handle of the running prompt coroutine; while it is non-null a prompt sequence is in
        /// progress and the speech bubble is shown.
        /// </summary>
        private Coroutine _corMent;

        private bool isPlayExmplSndOn = false;
        private bool isRecordOn = false;

        /// <summary>
        /// Multiplier passed to PlayVoice in VocaPopUp and applied to its wait timer; at 2 the
        /// timer advances twice as fast, so a 3 s clip is waited on for 1.5 s of real time.
        /// </summary>
        private float _speechSpeed = 1f;

        /// <summary>
        /// One cached WaitForSeconds instance is yielded by both waitForVideoPopUp and waitOneSec,
        /// so no new object is allocated on each wait.
        /// </summary>
        WaitForSeconds oneSec = new WaitForSeconds(1f);

        Status status = Status.RUN;

        /// <summary>
        /// The callback is not invoked here; it runs from LoadSequence once the managers exist and
        /// one frame has passed.
        /// </summary>
        public override void Load(System.Action onFinished)
        {
            StartCoroutine(LoadSequence(onFinished));
        }

        /// <summary>
        /// As with Load, onFinished fires from UnloadSequence one frame after the managers are
        /// deleted.
        /// </summary>
        public override void Unload(System.Action onFinished)
        {
            StartCoroutine(UnloadSequence(onFinished));
        }

        /// <summary>
        /// The base class runs first, and then the handle is stored so Stop can cancel the
        /// sequence.
        /// </summary>
        public override void Play(object parameter)
        {
            base.Play(parameter);

            _corPlaySequence = StartCoroutine(PlaySequence(parameter));
        }

        /// <summary>
        /// Stopping the handle halts PlaySequence at its current yield, so CurStatus is not updated
        /// by it; the base Stop runs afterwards.
        /// </summary>
        public override void Stop()
        {
            if(_corPlaySequence != null)
            {
                StopCoroutine(_corPlaySequence);
                _corPlaySequence = null;
            }

            base.Stop();
        }

        /// <summary>
        /// The base load runs before the managers are created, and a single frame is yielded before
        /// the optional callback is invoked.
        /// </summary>
        private IEnumerator LoadSequence(System.Action onFinished)
        {
            base.Load(null);

            audioMgr.Create();
            uiMgr.Create();
            yield return null;

            onFinished?.Invoke();
        }

        /// <summary>
        /// Tears down in the reverse order of LoadSequence: UI, then audio, then the base class,
        /// and one frame later the optional callback.
        /// </summary>
        private IEnumerator UnloadSequence(System.Action onFinished)
        {
            uiMgr.Delete();
            audioMgr.Delete();
            base.Unload(null);
            yield return null;

            onFinished?.Invoke();
        }

        /// <summary>
        /// Outer loop: every pass fetches the activated parameter list and runs its entries one
        /// after another, stopping at the first entry that does not return FINISH_GO_TO_NEXT. The
        /// collected status is then mapped to the scene status. For example, with three entries
        /// that all return FINISH_GO_TO_NEXT, the next set is activated and the loop repeats. When
        /// the data manager then returns null, the scene finishes with FINISH_GO_TO_NEXT. If the
        /// second entry returns FINISH_GO_TO_LOBBY_CURRICULUM, the third never runs and that
        /// entry's score key becomes the status parameter.
        /// </summary>
        private IEnumerator PlaySequence(object parameter)
        {
            Debug.Log("SceneWordBook.PlaySequence.0");
            SceneBase.Status _sceneStatus = SceneBase.Status.RUN;
            object _sceneStatusParameter = null;

            while (_sceneStatus == SceneBase.Status.RUN)
            {
                // A null list means there is nothing left to activate; this is the normal way the
                // loop ends with FINISH_GO_TO_NEXT.
                List<DataMgr.SceneParameter> sceneParameterList = App.Inst.dataMgr.GetActivatedSceneParamters();
                if (sceneParameterList == null)
                {
                    _sceneStatus = SceneBase.Status.FINISH_GO_TO_NEXT;
                    break;
                }

                // Starts at RUN, so an empty, non-null list leaves it at RUN and the switch below
                // turns it into FINISH_ERROR.
                SceneBase.Status _resultSceneStatus = SceneBase.Status.RUN;
                object _resultSceneStatusParameter = null;
                foreach (DataMgr.SceneParameter sceneParameter in sceneParameterList)
                {
                    // Reset for every entry, so a status left over from the previous entry cannot
                    // carry over to this one.
                    _resultSceneStatus = SceneBase.Status.RUN;
                    _resultSceneStatusParameter = null;

                    // Each branch builds the score key from the unit id, the word or book content
                    // id, the curriculum info, the view type index and the view type at that
                    // index. It then resets the repeat count and evaluate score on the Clone()
                    // result and records the key as the result parameter.
                    if (sceneParameter is DataMgr.MainWord_EightCutViewParameter)
                    {
                        DataMgr.MainWord_EightCutViewParameter eightCutViewParameter = (sceneParameter as DataMgr.MainWord_EightCutViewParameter);
                        string _scoreInfoKey = App.Inst.dataMgr.MakeScoreInfoKey(eightCutViewParameter.unitResData.id, eightCutViewParameter.wordCCResData.id, eightCutViewParameter.curriculumInfo, eightCutViewParameter.viewTypeIndex, eightCutViewParameter.curriculumInfo.viewTypes[eightCutViewParameter.viewTypeIndex]);
                        DataMgr.ScoreInfo _scoreInfo = App.Inst.dataMgr.GetScoreInfo(_scoreInfoKey).Clone();
                        _scoreInfo.SetRepeatCount(0);
                        _scoreInfo.ResetEvaluateScore();
                        _resultSceneStatusParameter = _scoreInfoKey;
                        // Yielding the started coroutine suspends PlaySequence until that view
                        // finishes; the lambda stores its reported status. If the view never calls
                        // the callback, the status stays RUN and ends the scene as FINISH_ERROR.
                        yield return StartCoroutine(Sequence_MainWordEightCut(eightCutViewParameter, _scoreInfoKey, _scoreInfo, (SceneBase.Status _result) =>
                        {
                            _resultSceneStatus = _result;
                        }));
                    }
                    else if (sceneParameter is DataMgr.MainWord_StaffPlayViewParameter)
                    {
                        DataMgr.MainWord_StaffPlayViewParameter staffPlayViewParameter = (sceneParameter as DataMgr.MainWord_StaffPlayViewParameter);
                        // The same pattern holds in every branch; the element of
                        // curriculumInfo.viewTypes at viewTypeIndex must exist, or the indexing
                        // throws before the view starts.
                        string _scoreInfoKey = App.Inst.dataMgr.MakeScoreInfoKey(staffPlayViewParameter.unitResData.id, staffPlayViewParameter.wordCCResData.id, staffPlayViewParameter.curriculumInfo, staffPlayViewParameter.viewTypeIndex, staffPlayViewParameter.curriculumInfo.viewTypes[staffPlayViewParameter.viewTypeIndex]);
                        DataMgr.ScoreInfo _scoreInfo = App.Inst.dataMgr.GetScoreInfo(_scoreInfoKey).Clone();
                        _scoreInfo.SetRepeatCount(0);
                        _scoreInfo.ResetEvaluateScore();
                        _resultSceneStatusParameter = _scoreInfoKey;
                        yield return StartCoroutine(Sequence_MainWordStaffPlayView(staffPlayViewParameter, _scoreInfoKey, _scoreInfo, (SceneBase.Status _result) =>
                        {
                            _resultSceneStatus = _result;
                        }));
                    }
                    else if (sceneParameter is DataMgr.MainWord_StaffRecordViewParameter)
                    {
                        DataMgr.MainWord_StaffRecordViewParameter staffRecordViewParameter = (sceneParameter as DataMgr.MainWord_StaffRecordViewParameter);
                        string _scoreInfoKey = App.Inst.dataMgr.MakeScoreInfoKey(staffRecordViewParameter.unitResData.id, staffRecordViewParameter.wordCCResData.id, staffRecordViewParameter.curriculumInfo, staffRecordViewParameter.viewTypeIndex, staffRecordViewParameter.curriculumInfo.viewTypes[staffRecordViewParameter.viewTypeIndex]);
                        DataMgr.ScoreInfo _scoreInfo = App.Inst.dataMgr.GetScoreInfo(_scoreInfoKey).Clone();
                        _scoreInfo.SetRepeatCount(0);
                        _scoreInfo.ResetEvaluateScore();
                        _resultSceneStatusParameter = _scoreInfoKey;
                        yield return StartCoroutine(Sequence_MainWordStaffRecordView(staffRecordViewParameter, _scoreInfoKey, _scoreInfo, (SceneBase.Status _result) =>
                        {
                            _resultSceneStatus = _result;
                        }));
                    }
                    else if (sceneParameter is DataMgr.MainWord_VowelPlayViewParameter)
                    {
                        DataMgr.MainWord_VowelPlayViewParameter vowelPlayViewParameter = (sceneParameter as DataMgr.MainWord_VowelPlayViewParameter);
                        string _scoreInfoKey = App.Inst.dataMgr.MakeScoreInfoKey(vowelPlayViewParameter.unitResData.id, vowelPlayViewParameter.wordCCResData.id, vowelPlayViewParameter.curriculumInfo, vowelPlayViewParameter.viewTypeIndex, vowelPlayViewParameter.curriculumInfo.viewTypes[vowelPlayViewParameter.viewTypeIndex]);
                        DataMgr.ScoreInfo _scoreInfo = App.Inst.dataMgr.GetScoreInfo(_scoreInfoKey).Clone();
                        _scoreInfo.SetRepeatCount(0);
                        _scoreInfo.ResetEvaluateScore();
                        _resultSceneStatusParameter = _scoreInfoKey;
                        yield return StartCoroutine(Sequence_MainWordVowelPlayView(vowelPlayViewParameter, _scoreInfoKey, _scoreInfo, (SceneBase.Status _result) =>
                        {
                            _resultSceneStatus = _result;
                        }));
                    }                    
                    else if (sceneParameter is DataMgr.SubWord_EightCutViewParameter)
                    {
                        DataMgr.SubWord_EightCutViewParameter eightCutViewParameter = (sceneParameter as DataMgr.SubWord_EightCutViewParameter);
                        string _scoreInfoKey = App.Inst.dataMgr.MakeScoreInfoKey(eightCutViewParameter.unitResData.id, eightCutViewParameter.wordCCResData.id, eightCutViewParameter.curriculumInfo, eightCutViewParameter.viewTypeIndex, eightCutViewParameter.curriculumInfo.viewTypes[eightCutViewParameter.viewTypeIndex]);
                        DataMgr.ScoreInfo _scoreInfo = App.Inst.dataMgr.GetScoreInfo(_scoreInfoKey).Clone();
                        _scoreInfo.SetRepeatCount(0);
                        _scoreInfo.ResetEvaluateScore();
                        Debug.Log("SceneWordBook.PlaySequence.0.SW_ECV  scoreInfo: " + _scoreInfo);
                        Debug.Log("SceneWordBook.PlaySequence.0.1.SW_ECV  scoreInfo  score" + _scoreInfo._evaluateScore + "  repeat cnt: " + _scoreInfo._repeatCount);
                        _resultSceneStatusParameter = _scoreInfoKey;
                        yield return StartCoroutine(Sequence_SubWordEightCut(eightCutViewParameter, _scoreInfoKey, _scoreInfo, (SceneBase.Status _result) =>
                        {
                            _resultSceneStatus = _result;
                        }));
                    }
                    else if (sceneParameter is DataMgr.SubWord_StaffPlayViewParameter)
                    {
                        DataMgr.SubWord_StaffPlayViewParameter staffPlayViewParameter = (sceneParameter as DataMgr.SubWord_StaffPlayViewParameter);
                        string _scoreInfoKey = App.Inst.dataMgr.MakeScoreInfoKey(staffPlayViewParameter.unitResData.id, staffPlayViewParameter.wordCCResData.id, staffPlayViewParameter.curriculumInfo, staffPlayViewParameter.viewTypeIndex, staffPlayViewParameter.curriculumInfo.viewTypes[staffPlayViewParameter.viewTypeIndex]);
                        DataMgr.ScoreInfo _scoreInfo = App.Inst.dataMgr.GetScoreInfo(_scoreInfoKey).Clone();
                        _scoreInfo.SetRepeatCount(0);
                        _scoreInfo.ResetEvaluateScore();
                        _resultSceneStatusParameter = _scoreInfoKey;
                        yield return StartCoroutine(Sequence_SubWordStaffPlayView(staffPlayViewParameter, _scoreInfoKey, _scoreInfo, (SceneBase.Status _result) =>
                        {
                            _resultSceneStatus = _result;
                        }));
                    }
                    else if (sceneParameter is DataMgr.SubWord_StaffRecordViewParameter)
                    {
                        Debug.Log("SceneWordBook.PlaySequence.0");
                        DataMgr.SubWord_StaffRecordViewParameter staffRecordViewParameter = (sceneParameter as DataMgr.SubWord_StaffRecordViewParameter);
                        string _scoreInfoKey = App.Inst.dataMgr.MakeScoreInfoKey(staffRecordViewParameter.unitResData.id, staffRecordViewParameter.wordCCResData.id, staffRecordViewParameter.curriculumInfo, staffRecordViewParameter.viewTypeIndex, staffRecordViewParameter.curriculumInfo.viewTypes[staffRecordViewParameter.viewTypeIndex]);
                        DataMgr.ScoreInfo _scoreInfo = App.Inst.dataMgr.GetScoreInfo(_scoreInfoKey).Clone();
                        _scoreInfo.SetRepeatCount(0);
                        _scoreInfo.ResetEvaluateScore();
                        _resultSceneStatusParameter = _scoreInfoKey;
                        Debug.Log("SceneWordBook.PlaySequence.1  parameter: " + parameter + "  GetRepeatCount: " + _scoreInfo.GetRepeatCount());
                        yield return StartCoroutine(Sequence_SubWordStaffRecordView(staffRecordViewParameter, _scoreInfoKey, _scoreInfo, (SceneBase.Status _result) =>
                        {
                            _resultSceneStatus = _result;
                        }));
                    }
                    else if (sceneParameter is DataMgr.SubWord_Quiz1ViewParameter)
                    {
                        DataMgr.SubWord_Quiz1ViewParameter quiz1ViewParameter = (sceneParameter as DataMgr.SubWord_Quiz1ViewParameter);
                        string _scoreInfoKey = App.Inst.dataMgr.MakeScoreInfoKey(quiz1ViewParameter.unitResData.id, quiz1ViewParameter.wordCCResData.id, quiz1ViewParameter.curriculumInfo, quiz1ViewParameter.viewTypeIndex, quiz1ViewParameter.curriculumInfo.viewTypes[quiz1ViewParameter.viewTypeIndex]);
                        DataMgr.ScoreInfo _scoreInfo = App.Inst.dataMgr.GetScoreInfo(_scoreInfoKey).Clone();                        
                        Debug.Log("SceneWordBook.PlaySequence.SubWord_Quiz1ViewParameter.1  GetMaxRepeatCount: " + _scoreInfo.GetMaxRepeatCount());
                        _scoreInfo.SetRepeatCount(0);
                        _scoreInfo.ResetEvaluateScore();
                        _resultSceneStatusParameter = _scoreInfoKey;
                        yield return StartCoroutine(Sequence_SubWordQuiz1View(quiz1ViewParameter, _scoreInfoKey, _scoreInfo, (SceneBase.Status _result) =>
                        {
                            _resultSceneStatus = _result;
                        }));
                    }
                    else if (sceneParameter is DataMgr.SubWord_Quiz2ViewParameter)
                    {
                        DataMgr.SubWord_Quiz2ViewParameter quiz2ViewParameter = (sceneParameter as DataMgr.SubWord_Quiz2ViewParameter);
                        string _scoreInfoKey = App.Inst.dataMgr.MakeScoreInfoKey(quiz2ViewParameter.unitResData.id, quiz2ViewParameter.wordCCResData.id, quiz2ViewParameter.curriculumInfo, quiz2ViewParameter.viewTypeIndex, quiz2ViewParameter.curriculumInfo.viewTypes[quiz2ViewParameter.viewTypeIndex]);
                        DataMgr.ScoreInfo _scoreInfo = App.Inst.dataMgr.GetScoreInfo(_scoreInfoKey).Clone();
                        _scoreInfo.SetRepeatCount(0);
                        _scoreInfo.ResetEvaluateScore();
                        _resultSceneStatusParameter = _scoreInfoKey;
                        yield return StartCoroutine(Sequence_SubWordQuiz2View(quiz2ViewParameter, _scoreInfoKey, _scoreInfo, (SceneBase.Status _result) =>
                        {
                            _resultSceneStatus = _result;
                        }));
                    }
                    else if (sceneParameter is DataMgr.SubWord_SubWordViewParameter)
                    {
                        DataMgr.SubWord_SubWordViewParameter subWordViewParameter = (sceneParameter as DataMgr.SubWord_SubWordViewParameter);
                        string _scoreInfoKey = App.Inst.dataMgr.MakeScoreInfoKey(subWordViewParameter.unitResData.id, subWordViewParameter.wordCCResData.id, subWordViewParameter.curriculumInfo, subWordViewParameter.viewTypeIndex, subWordViewParameter.curriculumInfo.viewTypes[subWordViewParameter.viewTypeIndex]);
                        DataMgr.ScoreInfo _scoreInfo = App.Inst.dataMgr.GetScoreInfo(_scoreInfoKey).Clone();
                        _scoreInfo.SetRepeatCount(0);
                        _scoreInfo.ResetEvaluateScore();
                        _resultSceneStatusParameter = _scoreInfoKey;
                        yield return StartCoroutine(Sequence_SubWordSubWordView(subWordViewParameter, _scoreInfoKey, _scoreInfo, (SceneBase.Status _result) =>
                        {
                            _resultSceneStatus = _result;
                        }));
                    }
                    else if (sceneParameter is DataMgr.Book_StaffPlayViewParameter)
                    {
                        // The book branches key their score by bookCCResData.id, where the word
                        // branches use wordCCResData.id.
                        DataMgr.Book_StaffPlayViewParameter staffPlayViewParameter = (sceneParameter as DataMgr.Book_StaffPlayViewParameter);
                        string _scoreInfoKey = App.Inst.dataMgr.MakeScoreInfoKey(staffPlayViewParameter.unitResData.id, staffPlayViewParameter.bookCCResData.id, staffPlayViewParameter.curriculumInfo, staffPlayViewParameter.viewTypeIndex, staffPlayViewParameter.curriculumInfo.viewTypes[staffPlayViewParameter.viewTypeIndex]);
                        DataMgr.ScoreInfo _scoreInfo = App.Inst.dataMgr.GetScoreInfo(_scoreInfoKey).Clone();
                        _scoreInfo.SetRepeatCount(0);
                        _scoreInfo.ResetEvaluateScore();
                        _resultSceneStatusParameter = _scoreInfoKey;
                        yield return StartCoroutine(Sequence_BookStaffPlayView(staffPlayViewParameter, _scoreInfoKey, _scoreInfo, (SceneBase.Status _result) =>
                        {
                            _resultSceneStatus = _result;
                        }));
                    }
                    else if (sceneParameter is DataMgr.Book_StaffRecordViewParameter)
                    {
                        DataMgr.Book_StaffRecordViewParameter staffRecordViewParameter = (sceneParameter as DataMgr.Book_StaffRecordViewParameter);
                        string _scoreInfoKey = App.Inst.dataMgr.MakeScoreInfoKey(staffRecordViewParameter.unitResData.id, staffRecordViewParameter.bookCCResData.id, staffRecordViewParameter.curriculumInfo, staffRecordViewParameter.viewTypeIndex, staffRecordViewParameter.curriculumInfo.viewTypes[staffRecordViewParameter.viewTypeIndex]);
                        DataMgr.ScoreInfo _scoreInfo = App.Inst.dataMgr.GetScoreInfo(_scoreInfoKey).Clone();
                        _scoreInfo.SetRepeatCount(0);
                        _scoreInfo.ResetEvaluateScore();
                        _resultSceneStatusParameter = _scoreInfoKey;
                        yield return StartCoroutine(Sequence_BookStaffRecordView(staffRecordViewParameter, _scoreInfoKey, _scoreInfo, (SceneBase.Status _result) =>
                        {
                            _resultSceneStatus = _result;
                        }));
                    }
                    else if (sceneParameter is DataMgr.BookGroup_BookPlayViewParameter)
                    {
                        Debug.Log("SceneWordBook.PlaySequence  sceneParameter is BookGroup_BookPlayViewParameter");
                        DataMgr.BookGroup_BookPlayViewParameter bookGroup_bookPlayViewParameter = (sceneParameter as DataMgr.BookGroup_BookPlayViewParameter);
                        string _scoreInfoKey = App.Inst.dataMgr.MakeScoreInfoKey(bookGroup_bookPlayViewParameter.unitResData.id, bookGroup_bookPlayViewParameter.bookCCResData.id, bookGroup_bookPlayViewParameter.curriculumInfo, bookGroup_bookPlayViewParameter.viewTypeIndex, bookGroup_bookPlayViewParameter.curriculumInfo.viewTypes[bookGroup_bookPlayViewParameter.viewTypeIndex]);
                        DataMgr.ScoreInfo _scoreInfo = App.Inst.dataMgr.GetScoreInfo(_scoreInfoKey).Clone();
                        _scoreInfo.SetRepeatCount(0);
                        _scoreInfo.ResetEvaluateScore();
                        _resultSceneStatusParameter = _scoreInfoKey;
                        yield return StartCoroutine(Sequence_BookGroupBookPlayView(bookGroup_bookPlayViewParameter, _scoreInfoKey, _scoreInfo, (SceneBase.Status _result) =>
                           {
                               _resultSceneStatus = _result;
                           }));
                    }

                    // This is reached even when no branch matched the parameter type; the status
                    // then stays RUN, the loop breaks, and the scene ends as FINISH_ERROR.
                    if (_resultSceneStatus != SceneBase.Status.FINISH_GO_TO_NEXT)
                        break;
                }

                // RUN and FINISH_ERROR both end the scene as FINISH_ERROR; title and lobby exits
                // carry no parameter; the curriculum-lobby exit carries the last score key.
                // FINISH_GO_TO_NEXT leaves _sceneStatus at RUN, so the while loop repeats with the
                // newly activated parameters.
                switch (_resultSceneStatus)
                {
                    case SceneBase.Status.RUN:
                    case SceneBase.Status.FINISH_ERROR:
                        _sceneStatus = SceneBase.Status.FINISH_ERROR;
                        _sceneStatusParameter = null;
                        break;

                    case SceneBase.Status.FINISH_GO_TO_TITLE:
                    case SceneBase.Status.FINISH_GO_TO_LOBBY:
                        _sceneStatus = _resultSceneStatus;
                        _sceneStatusParameter = null;
                        break;

                    case SceneBase.Status.FINISH_GO_TO_LOBBY_CURRICULUM:
                        _sceneStatus = _resultSceneStatus;
                        _sceneStatusParameter = _resultSceneStatusParameter;
                        break;

                    case SceneBase.Status.FINISH_GO_TO_NEXT:
                        App.Inst.dataMgr.ActivateNextSceneParameters();
                        break;
                }

                // Cleared on every pass so that a key from one parameter set cannot leak into the
                // next one.
                _resultSceneStatusParameter = null;
            }

            // The handle is cleared before the status is published, so a later Stop does not try
            // to stop a sequence that has already ended.
            _corPlaySequence = null;

            // The final status and its parameter are written only once the loop has exited.
            CurStatus = _sceneStatus;
            CurStatusParameter = _sceneStatusParameter;
        }

        /// <summary>
        /// Overload for prompts that need no completion callback.
        /// </summary>
        private void PlayMents(List<AudioClip> ments)
        {
            PlayMents(ments, null);
        }

        /// <summary>
        /// Stopping first keeps at most one prompt sequence running; the earlier sequence's
        /// onFinished is then never called.
        /// </summary>
        private void PlayMents(List<AudioClip> ments, System.Action onFinished)
        {
            StopMents();
            _corMent = StartCoroutine(CorPlayMent(ments, onFinished));
        }

        /// <summary>
        /// The bubble is hidden only when a prompt coroutine was active, but any playing voice is
        /// stopped either way, including one started outside CorPlayMent, such as by VocaPopUp.
        /// </summary>
        private void StopMents()
        {
            if(_corMent != null)
            {
                StopCoroutine(_corMent);
                _corMent = null;
                uiMgr.zalreRio.ShowSpeachWithSwing(false);
            }

            if(audioMgr.IsPlayVoice())
            {
                audioMgr.StopPlayVoice();
            }
        }

        /// <summary>
        /// Clears the list and then, depending on the item's runtime type, adds one entry for each
        /// curriculum index whose CurriculumInfo is non-null, with the grade the data manager
        /// computes, and finally records the unit and item as the current selection. An item of any
        /// other type leaves an empty list and an unchanged selection.
        /// </summary>
        private void CreateCurriculums(UILobbyUnit unit, UILobbyUnitItem unitItem)
        {
            DeleteCurriculums();
            if (unitItem is UILobbyUnitItemWord)
            {
                // DeleteCurriculums above has already called StopMents, so this call finds no
                // prompt coroutine left and only stops a voice started in between.
                StopMents();
                UILobbyUnitItemWord item = unitItem as UILobbyUnitItemWord;
                for (int i = 0; i < item.wordCCResData.GetCurriculumInfoCount(); ++i)
                {
                    CurriculumInfo curriculumInfo = CurriculumInfo.GetCurriculumInfo(i, item.wordCCResData.curriculum);
                    if (curriculumInfo != null)
                        uiMgr.curriculums.AddCurriculumWord(item.wordCCResData, curriculumInfo, App.Inst.dataMgr.CalculateCurriculumItemGrade(unit.unitResData, item.wordCCResData, curriculumInfo));
                }

                // The selection is recorded after the list is filled, once per call, even when no
                // CurriculumInfo was found.
                App.Inst.dataMgr.SetSelectedInfo(unit.unitResData, item.wordCCResData);
            }
            else if (unitItem is UILobbyUnitItemBook)
            {
                StopMents();

                UILobbyUnitItemBook item = unitItem as UILobbyUnitItemBook;
                for (int i = 0; i < item.bookCCResData.GetCurriculumInfoCount(); ++i)
                {
                    CurriculumInfo curriculumInfo = CurriculumInfo.GetCurriculumInfo(i, item.bookCCResData.curriculum);
                    if (curriculumInfo != null)
                        uiMgr.curriculums.AddCurriculumBook(item.bookCCResData, curriculumInfo, App.Inst.dataMgr.CalculateCurriculumItemGrade(unit.unitResData, item.bookCCResData, curriculumInfo));
                }

                App.Inst.dataMgr.SetSelectedInfo(unit.unitResData, item.bookCCResData);
            }
            else if (unitItem is UILobbyUnitItemReview)
            {
                UILobbyUnitItemReview item = unitItem as UILobbyUnitItemReview;
                for (int i = 0; i < item.reviewCCResData.GetCurriculumInfoCount(); ++i)
                {
                    CurriculumInfo curriculumInfo = CurriculumInfo.GetCurriculumInfo(i, item.reviewCCResData.curriculum);
                    if (curriculumInfo != null)
                        uiMgr.curriculums.AddCurriculumReview(item.reviewCCResData, curriculumInfo, App.Inst.dataMgr.CalculateCurriculumItemGrade(unit.unitResData, item.reviewCCResData, curriculumInfo));
                }

                App.Inst.dataMgr.SetSelectedInfo(unit.unitResData, item.reviewCCResData);
            }
        }

        /// <summary>
        /// Prompts are stopped before the items are cleared, so no prompt keeps playing for a list
        /// that is gone.
        /// </summary>
        private void DeleteCurriculums()
        {
            StopMents();
            uiMgr.curriculums.ClearCurriculumItems();
        }

        /// <summary>
        /// Shows the bubble, plays each clip at speed 1 and yields every frame until the voice
        /// stops, then hides the bubble. With a null or empty list nothing yields, so the whole
        /// body, including onFinished, runs inside the StartCoroutine call.
        /// </summary>
        private IEnumerator CorPlayMent(List<AudioClip> ments, System.Action onFinished)
        {
            uiMgr.zalreRio.ShowSpeachWithSwing(true);
            if(ments != null && ments.Count > 0)
            {
                foreach(AudioClip clip in ments)
                {
                    audioMgr.PlayVoice(clip, 1f);
                    while(audioMgr.IsPlayVoice())
                    {
                        yield return null;
                    }
                }
            }
            uiMgr.zalreRio.ShowSpeachWithSwing(false);
            // Cleared before the callback, so a callback that starts a new prompt does not make
            // StopMents cancel this coroutine as it ends.
            _corMent = null;
            if(onFinished != null)
            {
                onFinished();
            }
        }

        /// <summary>
        /// Shows the spelling pop-up and waits for its show animation. It plays the spelling once
        /// and replays it on ONE_MORE until CLOSE is pressed, then waits for the hide animation. A
        /// null letterResData makes it return at once.
        /// </summary>
        IEnumerator VocaPopUp(System.Func<string, AudioClip> findAudioClip, LetterResData letterResData)
        {
            if(letterResData == null)
            {
                yield break; 
            }

            // Counts pending show or hide animations; each callback decrements it, and the loops
            // below wait until it is back to 0.
            int dirCount = 0;

            uiMgr.vocaPopUp.SetLetter(letterResData.GetSpell(), null);
            ++dirCount;
            uiMgr.vocaPopUp.Show(() =>
            {
                --dirCount;
            });

            while (dirCount != 0)
            {
                yield return null;
            }

            bool isFinished = false;
            bool isPlay = true;

            // ONE_MORE only queues a replay while the pop-up is still open, and CLOSE is ignored
            // while a playback pass is running, so closing takes effect only between passes.
            uiMgr.vocaPopUp.onClick = (UIWordBookVocaPopUp.Click _click) =>
            {
                switch (_click)
                {
                    case UIWordBookVocaPopUp.Click.ONE_MORE:
                        if (isFinished == false)
                            isPlay = true;
                        break;

                    case UIWordBookVocaPopUp.Click.CLOSE:
                        if (isPlay == false)
                            isFinished = true;
                        break;
                }
            };

            while (!isFinished)
            {
                if (isPlay)
                {
                    List<string> spellGroups = letterResData.GetSpellGroups();
                    List<string> spellAudioes = letterResData.GetSpellAudioes();
                    // Walks both lists up to the shorter length; for example, 3 groups and 2 audio
                    // names give 2 steps.
                    for (int i = 0; i < spellGroups.Count && i < spellAudioes.Count; ++i)
                    {                     
                        string spellGroup = spellGroups[i];
                        string spellAudio = spellAudioes[i];

                        List<int> highlightNumberList = new List<int>();
                        // Every digit character in the group becomes a highlight index; for
                        // example, "13" gives [1, 3] and "a2" gives [2]. Non-digit characters are
                        // skipped.
                        foreach (char c in spellGroup)
                        {
                            int hightlightNumber;
                            if(int.TryParse(string.Format("{0}", c), out hightlightNumber))
                            {
                                highlightNumberList.Add(hightlightNumber);
                            }
                        }

                        uiMgr.vocaPopUp.SetLetter(letterResData.GetSpell(), highlightNumberList);

                        // The lookup uses the caller's function, so clip names resolve against
                        // whatever source that function searches.
                        AudioClip audioClip = findAudioClip(spellAudio);
                        if (audioClip != null)
                        {
                            audioMgr.PlayVoice(audioClip, _speechSpeed);

                            // Waits at least 1 s, measured in time scaled by _speechSpeed; for
                            // example, a 0.4 s clip at speed 1 still holds the highlight for 1 s,
                            // then the voice is stopped explicitly.
                            float maxWaitTime = Mathf.Max(audioMgr.voice.clip.length, 1f);
                            float curWaitTime = 0f;
                            while (curWaitTime < maxWaitTime)
                            {
                                curWaitTime += Time.deltaTime * _speechSpeed;
                                yield return null;
                            }
                            audioMgr.StopPlayVoice();
                        }
                        else
                        {
                            // Without a clip the step still pauses, for 1 × _speechSpeed seconds,
                            // so the highlight remains visible.
                            yield return new WaitForSeconds(1f * _speechSpeed);
                        }

                        // The highlight is removed and a fixed 0.5 s gap, not scaled by speed,
                        // separates consecutive steps.
                        uiMgr.vocaPopUp.SetLetter(letterResData.GetSpell(), null);
                        yield return new WaitForSeconds(0.5f);
                    }

                    
                    // Ending the pass here is what lets a CLOSE click take effect.
                    isPlay = false;
                }

                yield return null;
            }

            // The handler is detached before hiding, so clicks during the hide animation change
            // nothing.
            uiMgr.vocaPopUp.onClick = null;
            ++dirCount;
            uiMgr.vocaPopUp.Hide(() =>
            {
                --dirCount;
            });

            while (dirCount != 0)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Shows the video pop-up, waits one frame before setting the URL, then yields until
        /// hasVideo becomes false, and finally waits one more second.
        /// </summary>
        IEnumerator waitForVideoPopUp(string url)
        {
            hasVideo = true;

            uiMgr.videoPopUp.Show();
            yield return null;

            uiMgr.videoPopUp.SetUrl(url);


            while (hasVideo)
            {
                yield return null;
            }

            yield return oneSec;
        }
        /// <summary>
        /// Waits one second and then invokes the callback; passing a null callback throws a
        /// NullReferenceException at that point.
        /// </summary>
        IEnumerator waitOneSec(System.Action _onFinished)
        {
            yield return oneSec;
            _onFinished.Invoke();
        }

        /// <summary>
        /// Finds the ment table's entry, expands the named ment into audio names, and resolves each
        /// name through the parameter's FindAudioClip. Empty names and names with no clip are
        /// skipped, so the result can be empty but is never null.
        /// </summary>
        private List<AudioClip> GetMents(DataMgr.SceneParameter parameter, string mentResDataName)
        {
            List<AudioClip> ments = new List<AudioClip>();

            MentResData mentResData = App.Inst.tableMgr.Find<MentResDataTable>().Find();
            if (mentResData != null)
            {
                List<string> audioNameList = mentResData.GetAudioNameListOfMent(mentResDataName);
                if (audioNameList != null && audioNameList.Count > 0)
                {
                    foreach (string audioName in audioNameList)
                    {
                        if (string.IsNullOrEmpty(audioName) == false)
                        {
                            AudioClip audioClip = parameter.FindAudioClip(audioName);
                            if (audioClip != null)
                                ments.Add(audioClip);
                        }
                    }
                }
            }

            return ments;
        }

        /// <summary>
        /// Resolves the grade's feedback ment the same way GetMents does. GradeType.D and any grade
        /// not listed use the cm_fdb_grade_f entry.
        /// </summary>
        private List<AudioClip> GetFeedbackGradeMents(DataMgr.SceneParameter parameter, GradeType s_grade)
        {
            List<AudioClip> ments = new List<AudioClip>();

            MentResData mentResData = App.Inst.tableMgr.Find<MentResDataTable>().Find();
            if (mentResData != null)
            {
                // This initial list is replaced in every case of the switch; the null check below
                // still covers a null result from GetAudioNameListOfMent.
                List<string> audioNameList = new List<string>();
                switch(s_grade)
                {
                    case GradeType.S:
                        audioNameList = mentResData.GetAudioNameListOfMent(mentResData.cm_fdb_grade_s);
                        break;

                    case GradeType.A:
                        audioNameList = mentResData.GetAudioNameListOfMent(mentResData.cm_fdb_grade_a);
                        break;

                    case GradeType.B:
                        audioNameList = mentResData.GetAudioNameListOfMent(mentResData.cm_fdb_grade_b);
                        break;

                    case GradeType.C:
                        audioNameList = mentResData.GetAudioNameListOfMent(mentResData.cm_fdb_grade_c);
                        break;

                    case GradeType.D:
                    default:
                        audioNameList = mentResData.GetAudioNameListOfMent(mentResData.cm_fdb_grade_f);
                        break;
                }
                if (audioNameList != null && audioNameList.Count > 0)
                {
                    foreach (string audioName in audioNameList)
                    {
                        if (string.IsNullOrEmpty(audioName) == false)
                        {
                            AudioClip audioClip = parameter.FindAudioClip(audioName);
                            if (audioClip != null)
                                ments.Add(audioClip);
                        }
                    }
                }
            }

            return ments;
        }
    }
}
