/*
 * Runs the lobby scene. It builds a list of units from the resource tables, opens a curriculum
 * panel for a chosen unit item, and leaves when a curriculum item is picked or the user logs out.
 * Load creates the UI and fills the units, and Unload clears them. Play starts PlaySequence, which
 * wires click handlers on this scene's UI and on the shared common menus, then waits until a
 * handler changes a local status. A string parameter holding a score key can open a curriculum
 * directly; otherwise a greeting line plays and the last saved learning position may be offered.
 * All narration coroutines share one audio handle, so StopMent runs before any new one starts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Collections;
using UnityEngine;
using Newtonsoft.Json;
using ClockStone;
using Random = UnityEngine.Random;

namespace Phonics
{
    public sealed class SceneLobby : SceneBase
    {
        //-------------------------
        // Declaration of variables
        //-------------------------

        private string _latest_unit = string.Empty;
        
        // UI overlay

        public UILobbyMgr uiLobbyMgr;

        //-------------------------

        // Coroutine

        private Coroutine _corPlaySequence;
        /// <summary>
        /// Handle of the running narration coroutine. StartMent, PlayCCWordMent and PlayCCBookMent
        /// each clear it when their clip ends, and StopMent clears it when it cuts one short.
        /// </summary>
        private Coroutine _corMent;

        /// <summary>
        /// Audio object of the narration now playing, or null. Only one is tracked, so StopMent has
        /// to run before another narration starts or the old clip keeps playing untracked.
        /// </summary>
        private AudioObject _ment;
        
        //-------------------------
        // Declaration of methods
        //-------------------------

        public override void Load(Action onFinished) { StartCoroutine(LoadSequence(onFinished)); }
        
        public override void Unload(Action onFinished) { StartCoroutine(UnloadSequence(onFinished)); }

        /// <summary>
        /// The parameter is handed on to PlaySequence, which reads it as a score key string.
        /// </summary>
        public override void Play(object parameter)
        {
            base.Play(parameter);

            _corPlaySequence = StartCoroutine(PlaySequence(parameter));
        }

        /// <summary>
        /// Cancels PlaySequence only. Handlers it installed on the shared menus stay assigned,
        /// because the clearing step at the end of PlaySequence does not run.
        /// </summary>
        public override void Stop()
        {
            if (_corPlaySequence != null)
            {
                StopCoroutine(_corPlaySequence);
                _corPlaySequence = null;
            }

            base.Stop();
        }

        //-------------------------

        // Sequence method

        private void CreateUnits()
        {
            Debug.Log("SceneLobby.CreateUnits.0");
            // Copies the table's unit list. For each unit it adds the review curriculum item, then
            // the word curriculum items, then the book curriculum items, in that order. Ids with
            // no matching table entry are skipped, and each item gets a grade that dataMgr
            // computes for that unit.
            var unitResDatas = new List<UnitResData>(App.Inst.tableMgr.Find<UnitResDataTable>().GetUnitResData());
            for(int i=0; i<unitResDatas.Count; ++i)
            {
                var unitResData = unitResDatas[i];
                var unit = uiLobbyMgr.units.AddUnit(unitResData);

                var ccReviewId = unitResData.GetReviewCurriculumId();
                // A unit with a null or empty review id gets no review item.
                if (!string.IsNullOrEmpty(ccReviewId))
                {
                    var ccReviewResData = App.Inst.tableMgr.Find<ReviewCCResDataTable>().Find(ccReviewId);
                    if (ccReviewResData != null)
                    {
                        unit.AddUnitItemReview(ccReviewResData, App.Inst.dataMgr.CalculateUnitItemGrade(unitResData, ccReviewResData));
                    }
                }

                var ccWordIDs = unitResData.GetWordCurriculumIds();
                if (ccWordIDs != null && ccWordIDs.Count > 0)
                {
                    foreach (var ccWordID in ccWordIDs)
                    {
                        var ccWordResData = App.Inst.tableMgr.Find<WordCCResDataTable>().Find(ccWordID);
                        if (ccWordResData != null)
                        {
                            unit.AddUnitItemWord(ccWordResData, App.Inst.dataMgr.CalculateUnitItemGrade(unitResData, ccWordResData));
                        }
                    }
                }

                var ccBookIDs = unitResData.GetBookCurriculumIds();
                if (ccBookIDs != null && ccBookIDs.Count > 0)
                {
                    foreach (var ccBookID in ccBookIDs)
                    {
                        var ccBookResData = App.Inst.tableMgr.Find<BookCCResDataTable>().Find(ccBookID);
                        if (ccBookResData != null)
                        {
                            unit.AddUnitItemBook(ccBookResData, App.Inst.dataMgr.CalculateUnitItemGrade(unitResData, ccBookResData), false);
                        }
                    }
                }
            }
        }

        private void DeleteUnits()
        {
            uiLobbyMgr.units.ClearUnits();
        }

        /// <summary>
        /// Replaces the curriculum panel contents for the picked unit item. Word, book and review
        /// items each add one entry per curriculum index, from 0 up to GetCurriculumInfoCount,
        /// skipping indices where GetCurriculumInfo returns null. Each then records the unit and
        /// item as the current selection in dataMgr. Any other item type leaves the panel empty and
        /// the selection unchanged.
        /// </summary>
        private void CreateCurriculums(UILobbyUnit unit, UILobbyUnitItem unitItem)
        {
            DeleteCurriculums();
            
            if (unitItem is UILobbyUnitItemWord)
            {
                //앱2.0 업데이트
                StopMent();
                
                // Word items start the word narration and book items start the book narration.
                // Review items start none, so the panel opens silent.
                _corMent = StartCoroutine(PlayCCWordMent());
                
                var unitItemWord = unitItem as UILobbyUnitItemWord;
                for (int i = 0; i < unitItemWord.wordCCResData.GetCurriculumInfoCount(); ++i)
                {
                    var curriculumInfo = CurriculumInfo.GetCurriculumInfo(i, unitItemWord.wordCCResData.curriculum);
                    if (curriculumInfo != null)
                    {
                        uiLobbyMgr.curriculums.AddCurriculumWord(unitItemWord.wordCCResData, curriculumInfo, App.Inst.dataMgr.CalculateCurriculumItemGrade(unit.unitResData, unitItemWord.wordCCResData, curriculumInfo));
                    }
                }

                App.Inst.dataMgr.SetSelectedInfo(unit.unitResData, unitItemWord.wordCCResData);
            }
            else if (unitItem is UILobbyUnitItemBook)
            {
                //앱2.0 업데이트
                StopMent();
                
                _corMent = StartCoroutine(PlayCCBookMent());
                
                var unitItemBook = unitItem as UILobbyUnitItemBook;
                for (int i = 0; i < unitItemBook.bookCCResData.GetCurriculumInfoCount(); ++i)
                {
                    var curriculumInfo = CurriculumInfo.GetCurriculumInfo(i, unitItemBook.bookCCResData.curriculum);
                    if (curriculumInfo != null)
                    {
                        uiLobbyMgr.curriculums.AddCurriculumBook(unitItemBook.bookCCResData, curriculumInfo, App.Inst.dataMgr.CalculateCurriculumItemGrade(unit.unitResData, unitItemBook.bookCCResData, curriculumInfo));
                    }
                }

                App.Inst.dataMgr.SetSelectedInfo(unit.unitResData, unitItemBook.bookCCResData);
            }
            else if (unitItem is UILobbyUnitItemReview)
            {
                var unitItemReview = unitItem as UILobbyUnitItemReview;
                for (int i = 0; i < unitItemReview.reviewCCResData.GetCurriculumInfoCount(); ++i)
                {
                    var curriculumInfo = CurriculumInfo.GetCurriculumInfo(i, unitItemReview.reviewCCResData.curriculum);
                    if (curriculumInfo != null)
                    {
                        uiLobbyMgr.curriculums.AddCurriculumReview(unitItemReview.reviewCCResData, curriculumInfo, App.Inst.dataMgr.CalculateCurriculumItemGrade(unit.unitResData, unitItemReview.reviewCCResData, curriculumInfo));
                    }
                }

                App.Inst.dataMgr.SetSelectedInfo(unit.unitResData, unitItemReview.reviewCCResData);
            }
        }

        /// <summary>
        /// Also stops narration, so closing or leaving the panel silences the word or book line.
        /// </summary>
        private void DeleteCurriculums()
        {
            StopMent();
            
            uiLobbyMgr.curriculums.ClearCurriculumItems();
        }

        /// <summary>
        /// The base class loads first with no callback. The UI is then created and one frame
        /// passes. Next the background, top menu and unit list are shown and the units are built,
        /// and only then is the caller told loading is done.
        /// </summary>
        private IEnumerator LoadSequence(Action onFinished)
        {
            base.Load(null);

            // UI

            uiLobbyMgr.Create();

            // Wait one frame
            yield return null;
            
            uiLobbyMgr.bg.Show();
            uiLobbyMgr.topMenu.Show();
            uiLobbyMgr.units.Show();
            
            CreateUnits();
                
            onFinished?.Invoke();
        }

        /// <summary>
        /// Undoes LoadSequence in reverse. Units are removed and panels hidden, one frame passes,
        /// then the UI is deleted and the base unload runs before the callback.
        /// </summary>
        private IEnumerator UnloadSequence(Action onFinished)
        {
            DeleteUnits();
            
            uiLobbyMgr.units.Hide();
            uiLobbyMgr.topMenu.Hide();
            uiLobbyMgr.bg.Hide();

            // Wait one frame
            yield return null;

            // UI

            uiLobbyMgr.Delete();

            base.Unload(null);

            onFinished?.Invoke();
        }
        
        
        /// <summary>
        /// Drives the lobby while it is shown. It refreshes the top menu and notices, may jump to a
        /// curriculum named by the parameter, fades in, installs every click handler, and then
        /// restores or offers a learning position. It then waits until a handler moves
        /// t_sceneStatus away from RUN. After that it removes the handlers, stops narration, fades
        /// out and publishes the status as CurStatus.
        /// </summary>
        private IEnumerator PlaySequence(object parameter)
        {
            Debug.Log("SceneLobby.PlaySequence.0");
            uiLobbyMgr.topMenu.UpdateAppName();
            uiLobbyMgr.topMenu.UpdateUserName();
            uiLobbyMgr.topMenu.UpdateStarCount();
            // Notices are added with their list index as the id, after the earlier ones are cleared.
            App.Inst.uiCommonMgr.menuMessage.ClearMenuMessageItems();
            for(int i= 0; i < App.Inst.dataMgr.noticeInfos.Count; i++)
            {
                NoticeInfo noticeInfo = App.Inst.dataMgr.noticeInfos[i];
                App.Inst.uiCommonMgr.menuMessage.AddMenuMessageItem(i.ToString(), noticeInfo.regDate, noticeInfo.subject, noticeInfo.contents);
            }
            
            //음소교육 ccKey 확인
            string scoreKeyUnitResId;
            string scoreKeyCCResId;
            string scoreKeyCCIndex;
            string voiceRegDate;
            string voiceUserName;
            string voiceRecId;
            //앱 실행 후 음소교육 재생
            bool t_showCurriculum = App.Inst.dataMgr.ConvertScoreKey(parameter as string, out scoreKeyUnitResId, out scoreKeyCCResId, out scoreKeyCCIndex, out voiceRegDate, out voiceUserName, out voiceRecId);
            if (t_showCurriculum)
            {
                // One frame passes before the unit list is searched.
                yield return null;

                var t_unit = uiLobbyMgr.units.FindUnit(scoreKeyUnitResId);
                if (t_unit != null)
                {
                    var t_unitItem = t_unit.FindUnitItem(scoreKeyCCResId);
                    if (t_unitItem != null)
                    {
                        uiLobbyMgr.units.GotoUnit(t_unit);
                        t_unit.GotoUnitItem(t_unitItem);
                        CreateCurriculums(t_unit, t_unitItem);
                        // Scrolling to the curriculum entry waits for the panel's show callback.
                        // It happens only when the index part parses as an integer; a non-numeric
                        // index skips the scroll.
                        uiLobbyMgr.curriculums.Show(() =>
                        {
                            if (int.TryParse(scoreKeyCCIndex, out int t_selectedCCIndex))
                            {
                                uiLobbyMgr.curriculums.GotoCCItem(t_selectedCCIndex);
                            }
                        });
                    }
                    else
                    {
                        // If the unit or item named by the key is not in the list, the flag is
                        // reset so the greeting plays as it would without a key.
                        t_showCurriculum = false;
                    }
                }
                else
                {
                    t_showCurriculum = false;
                }
            }
            
            // t_dirCount counts running transitions, as in the fader waits below. t_sceneStatus is
            // captured by the click handlers, and the scene stays in the wait loop until one of
            // them changes it from RUN.
            int t_dirCount = 0;
            Status t_sceneStatus = Status.RUN;
            
            // Fade in
            t_dirCount++;
            App.Inst.uiCommonMgr.fader.Hide(() =>
            {
                t_dirCount--;
            });
                
            while (t_dirCount > 0)
            {
                yield return null;
            }
            
            //앱2.0 업데이트
            if(!t_showCurriculum)
            {
                // The greeting line plays only when no curriculum was opened from the key.
                _corMent = StartCoroutine(StartMent());
            }
        
            //////////////////////////////////////////////////////

            // App.Inst.uiCommonMgr.menuMain.onClick

            App.Inst.uiCommonMgr.menuMain.onClick = _click =>
            {
                //사운드
                AudioController.Play("acti_click");
                
                switch (_click)
                {
                    case UIMenuMain.Click.ABOUT:
                        App.Inst.uiCommonMgr.menuAbout.Show();
                        break;
                    
                    case UIMenuMain.Click.VOLUME:
                        App.Inst.uiCommonMgr.menuVolume.Show();
                        break;
                    
                    case UIMenuMain.Click.MESSAGE:
                        App.Inst.uiCommonMgr.menuMessage.Show();
                        break;

                    case UIMenuMain.Click.LOG_OUT:
                        // The first argument is the id the message box handler matches on. LOG_OUT
                        // and QUIT are acted on there only when YES is pressed.
                        App.Inst.uiCommonMgr.messageBox.SetMessage("LOG_OUT", "LOG_OUT", "로그아웃 하시겠습니까?");
                        App.Inst.uiCommonMgr.messageBox.Show();
                        break;
                    
                    case UIMenuMain.Click.QUIT:
                        App.Inst.uiCommonMgr.messageBox.SetMessage("QUIT", "QUIT", "종료하시겠습니까?");
                        App.Inst.uiCommonMgr.messageBox.Show();
                        break;
                    
                    case UIMenuMain.Click.CLOSE:
                        App.Inst.uiCommonMgr.menuMain.Hide();
                        break;
                }
            };

            // App.Inst.uiCommonMgr.menuAbout.onClick

            App.Inst.uiCommonMgr.menuAbout.onClick = _click =>
            {
                //사운드
                AudioController.Play("acti_click");

                switch (_click)
                {
                    case UIMenuAbout.Click.BACK:
                        App.Inst.uiCommonMgr.menuAbout.Hide();
                        break;

                    // CLOSE dismisses the whole menu stack, hiding the main menu as well, while
                    // BACK hides just this page.
                    case UIMenuAbout.Click.CLOSE:
                        App.Inst.uiCommonMgr.menuMain.Hide();
                        App.Inst.uiCommonMgr.menuAbout.Hide();
                        break;
                }
            };

            // App.Inst.uiCommonMgr.menuVolume.onClick

            App.Inst.uiCommonMgr.menuVolume.onClick = _click =>
            {
                //사운드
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

            // App.Inst.uiCommonMgr.menuVolume.onVolume

            App.Inst.uiCommonMgr.menuVolume.onVolume = _volume =>
            {
            };
            
            App.Inst.uiCommonMgr.menuMessage.onClick = (_click, _item) =>
            {
                //사운드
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

                    // DETAIL copies the clicked notice's date, title and text into the detail page
                    // before showing it.
                    case UIMenuMessage.Click.DETAIL:
                        App.Inst.uiCommonMgr.menuMessageDetail.SetMessage(_item.date, _item.title, _item.detail);
                        App.Inst.uiCommonMgr.menuMessageDetail.Show();
                        break;
                }
            };
            
            App.Inst.uiCommonMgr.menuMessageDetail.onClick = _click =>
            {
                //사운드
                AudioController.Play("acti_click");
                
                switch (_click)
                {
                    case UIMenuMessageDetail.Click.BACK:
                        App.Inst.uiCommonMgr.menuMessageDetail.Hide();
                        break;

                    // CLOSE from the detail page hides all three menu layers at once.
                    case UIMenuMessageDetail.Click.CLOSE:
                        App.Inst.uiCommonMgr.menuMain.Hide();
                        App.Inst.uiCommonMgr.menuMessage.Hide();
                        App.Inst.uiCommonMgr.menuMessageDetail.Hide();
                        break;
                }
            };
            // App.Inst.uiCommonMgr.messageBox.onClick

            App.Inst.uiCommonMgr.messageBox.onClick = (_msgClick, _id) =>
            {
                //사운드
                AudioController.Play("acti_click");
                
                Debug.Log("SceneLobby.PlaySequence.1.App.Inst.uiCommonMgr.messageBox.onClick  _msgClick: " + _msgClick.ToString() + "  _id: " + _id);
                switch (_msgClick)
                {
                    case UIMessageBox.Click.YES:
                        if (!string.IsNullOrEmpty(_id) && _id.Equals("LOG_OUT"))
                        {
                            Debug.Log("SceneLobby.PlaySequence.1.App.Inst.uiCommonMgr.messageBox.onClick1.  LOG_OUT");
                            App.Inst.uiCommonMgr.menuMain.Hide();
                            App.Inst.uiCommonMgr.messageBox.Hide(() =>
                            {
                                // The status changes only in the hide callback, so the fade out
                                // starts after the box is gone.
                                t_sceneStatus = Status.FINISH_GO_TO_TITLE;
                            });
                        }
                        else if (!string.IsNullOrEmpty(_id) && _id.Equals("QUIT"))
                        {
                            App.Inst.Quit();
                        }
                        else if (!string.IsNullOrEmpty(_id) && _id.Equals("UNIT_SCROLL"))
                        {
                            // _latest_unit is filled by the play location lookup further down,
                            // before this box is offered.
                            var t_unit = uiLobbyMgr.units.FindUnit(_latest_unit);
                            uiLobbyMgr.units.GotoUnit(t_unit);

                            App.Inst.uiCommonMgr.messageBox.Hide();
                            return;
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

            // uiLobbtyMgr.topMenu.onClick

            uiLobbyMgr.topMenu.onClick = _click =>
            {
                //사운드
                AudioController.Play("acti_click");

                switch (_click)
                {
                    case UILobbyTopMenu.Click.MENU:
                        App.Inst.uiCommonMgr.menuMain.Show();
                        break;
                }
            };

            // uiLobbyMgr.units.onClick

            uiLobbyMgr.units.onClick = (_unit, _unitItem) =>
            {
                //사운드
                AudioController.Play("acti_click");

                // Unit item clicks are ignored while the curriculum panel is open, so its contents
                // are not replaced while it is showing.
                if (!uiLobbyMgr.curriculums.IsShow())
                {
                    CreateCurriculums(_unit, _unitItem);
                    
                    uiLobbyMgr.curriculums.Show();
                }
            };

            // ouiLobbyMgr. curriculums.onClick

            uiLobbyMgr.curriculums.onClick = (_click, _curriculumItem) =>
            {
                //사운드
                AudioController.Play("acti_click");

                switch (_click)
                {
                    case UILobbyCurriculum.Click.CURRICULUM_ITEM:
                        // Setting the status first lets the wait loop end on its next frame, while
                        // the panel hide, the curriculum cleanup and the save request carry on.
                        t_sceneStatus = Status.FINISH_GO_TO_NEXT;
                        //앱2.0 업데이트
                        App.Inst.dataMgr.SelSelectedCurriculumIndex(_curriculumItem.ccIndex);
                        SavePlayLctnRes savePlayLctnRes = null;
                        // Sends the selected unit's id as the play location. Nothing here waits
                        // for the reply, so the scene may leave before it arrives.
                        App.Inst.networkMgr.SendAPIReq(new SavePlayLctnReq()
                        {
                            authKey     = App.Inst.dataMgr.authKey,
                            playLctn    = App.Inst.dataMgr.selectedUnitInfo.unitResData.id,
                            onResult = (_req, _res) =>
                            {
                                savePlayLctnRes = _res as SavePlayLctnRes;
                            }
                        });
                        // Curriculum entries are deleted only after the hide finishes, so they
                        // stay in place while the panel hides.
                        uiLobbyMgr.curriculums.Hide(() =>
                        {
                            DeleteCurriculums();
                        });
                        break;

                    case UILobbyCurriculum.Click.CLOSE:
                        // CLOSE deletes the entries and stops narration first, then hides the now
                        // empty panel.
                        DeleteCurriculums();

                        uiLobbyMgr.curriculums.Hide();
                        break;
                }
            };
            
            //최근 학습 위치로 이동 status 업데이트
            Debug.Log("SceneLobby.PlaySequence.0.1  App.Inst.dataMgr.selectedUnitInfo: " + App.Inst.dataMgr.selectedUnitInfo);
            // When no unit is selected yet, the last saved play location is fetched and, if it is
            // not empty, the user is asked whether to scroll there. Otherwise the list scrolls
            // straight to the selected unit.
            if (App.Inst.dataMgr.selectedUnitInfo == null || App.Inst.dataMgr.selectedUnitInfo.unitResData == null)
            {
                //학습위치 조회하고 있으면 해당 위치로 이동 시키기
                LoadPlayLctnRes  loadPlayLctnRes = null;
                App.Inst.networkMgr.SendAPIReq(new LoadPlayLctnReq()
                {
                    authKey = App.Inst.dataMgr.authKey,
                    onResult = (_req, _res) =>
                    {
                        loadPlayLctnRes = _res as LoadPlayLctnRes;
                    }
                });
                // Polls once per frame until the callback has stored a response.
                while (loadPlayLctnRes == null)
                {
                    Debug.Log("SceneLobby.PlaySequence.1  LoadPlayLctnReq API is called.");
                    yield return null;
                }
                // On failure _latest_unit keeps its earlier value, which starts empty, so no
                // prompt appears unless an earlier lookup succeeded.
                if (!loadPlayLctnRes.IsSuccess())
                {
                    Debug.Log("SceneLobby.PlaySequence.2  is failed.  errorMsg: " + loadPlayLctnRes.errorMsg);
                }
                else
                {
                    Debug.Log("SceneLobby.PlaySequence.4  LoadMasterConfig is success.");
                    _latest_unit = loadPlayLctnRes.playLctn;
                }
                
                Debug.Log($"SceneLobby.PlaySequence.3  t_last_unit: {_latest_unit}");
                if (_latest_unit != null && _latest_unit != "")
                {
                    // The UNIT_SCROLL id routes a YES to the scroll branch of the message box
                    // handler.
                    App.Inst.uiCommonMgr.messageBox.SetMessage("UNIT_SCROLL", "학습위치 이동", "최근 학습 위치로 이동하시겠어요?");
                    App.Inst.uiCommonMgr.messageBox.Show();
                }
            }
            else if(App.Inst.dataMgr.selectedUnitInfo != null && App.Inst.dataMgr.selectedUnitInfo.unitResData != null)
            {
                var t_unit = uiLobbyMgr.units.FindUnit(App.Inst.dataMgr.selectedUnitInfo.unitResData.id);
                uiLobbyMgr.units.GotoUnit(t_unit);
                Debug.Log($"SceneLobby.PlaySequence.4  unitResData.id: {App.Inst.dataMgr.selectedUnitInfo.unitResData.id}");
            }
            
            // Waits for a handler to set a status: FINISH_GO_TO_NEXT from a curriculum item, or
            // FINISH_GO_TO_TITLE from logging out.
            while (t_sceneStatus == Status.RUN)
            {
                yield return null;                
            }
            
            // Handlers are cleared before the fade out, so the shared menus and this scene's
            // panels stop calling back into a scene that is leaving.
            uiLobbyMgr.curriculums.onClick = null;
            uiLobbyMgr.units.onClick = null;
            uiLobbyMgr.topMenu.onClick = null;
            App.Inst.uiCommonMgr.messageBox.onClick = null;
            App.Inst.uiCommonMgr.menuMessageDetail.onClick = null;
            App.Inst.uiCommonMgr.menuMessage.onClick = null;
            App.Inst.uiCommonMgr.menuVolume.onVolume = null;
            App.Inst.uiCommonMgr.menuVolume.onClick = null;
            App.Inst.uiCommonMgr.menuAbout.onClick = null;
            App.Inst.uiCommonMgr.menuMain.onClick = null;
			
            // 앱2.0 업데이트
            StopMent();
            
            // Fade out
            t_dirCount++;
            // Showing the fader covers the screen, and the status is published only after it has
            // fully shown.
            App.Inst.uiCommonMgr.fader.Show(() =>
            {
                t_dirCount--;
            });
                
            while (t_dirCount > 0)
            {
                yield return null;
            }

            // CurStatus takes the status the handler chose, with a null parameter.
            _corPlaySequence = null;
            CurStatus = t_sceneStatus;
            CurStatusParameter = null;
        }

        //앱2.0 업데이트
        private IEnumerator StartMent()
        {
            _ment = AudioController.Play("ui_line");
            while (_ment.IsPlaying())
            {
                yield return null;
            }

            _ment = null;
            _corMent = null;
        }
        
        private IEnumerator PlayCCWordMent()
        {
            _ment = AudioController.Play("cc_word_line");
            while (_ment.IsPlaying())
            {
                yield return null;
            }
            
            _ment = null;
            _corMent = null;
        }
        
        private IEnumerator PlayCCBookMent()
        {
            _ment = AudioController.Play("cc_book_line");
            while (_ment.IsPlaying())
            {
                yield return null;
            }
            
            _ment = null;
            _corMent = null;
        }

        /// <summary>
        /// A coroutine stopped here never reaches its own cleanup lines, so both shared fields are
        /// cleared in this method instead.
        /// </summary>
        private void StopMent()
        {
            if (_corMent != null)
            {
                StopCoroutine(_corMent);
                _corMent = null;
            }
            
            if (_ment != null)
            {
                _ment.Stop(0.1f);
                _ment = null;
            }
        }
    }
}
