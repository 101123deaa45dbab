/*
 * Runs the title screen: Load builds and shows the title UI after clearing the session data held
 * by the data manager, Play fetches notices and then waits in PlaySequence until a login succeeds,
 * and Unload hides and deletes the UI. PlaySequence wires all the menu, login, message-box and
 * privacy handlers and keeps a local status that the login callbacks change from RUN to
 * FINISH_GO_TO_NEXT. LogIn chains four network requests, each waited on by polling a local until
 * its callback fills it. _corLogIn marks a login in progress, and the menu and exit handlers
 * ignore clicks while it is set.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using ClockStone;

namespace Phonics
{
    public sealed class SceneTitle : SceneBase
    {
        /// <summary>
        /// Assigned from outside this code, since it is public. Every sequence here dereferences it
        /// without a null check.
        /// </summary>
        public UITitleMgr uiTitleMgr = null;
        /// <summary>
        /// Handle of the running PlaySequence, so Stop can cancel it. It is cleared when the
        /// sequence reaches its end.
        /// </summary>
        Coroutine _corPlaySequence = null;

        /// <summary>
        /// Handle of the StartMent coroutine. StartMent clears it itself when the voice ends, so a
        /// non-null value means the intro voice is still in progress.
        /// </summary>
        Coroutine _corMent = null;
        /// <summary>
        /// Audio object of the intro voice while it plays, kept so StopMent can fade it out early.
        /// </summary>
        AudioObject _ment = null;

        /// <summary>
        /// Non-null while a LogIn coroutine runs. LogIn sets it back to null on every exit path, so
        /// a second login can only start after the first has finished.
        /// </summary>
        Coroutine _corLogIn = null;
        /// <summary>
        /// Defers the work to a coroutine, so onFinished is called at least one frame later, not
        /// before this method returns.
        /// </summary>
        public override void Load(Action onFinished)
        {
            Debug.Log("SceneTitle.Load.0");
            StartCoroutine(LoadSequence(onFinished));
        }
        public override void Unload(Action onFinished)
        {
            StartCoroutine(UnloadSequence(onFinished));
        }
        /// <summary>
        /// Calls the base first, then starts the sequence and keeps its handle for Stop.
        /// </summary>
        public override void Play(object parameter)
        {
            Debug.Log("SceneTitle.Play.0" + "  parameter: " + parameter);
            base.Play(parameter);

            _corPlaySequence = StartCoroutine(PlaySequence(parameter));
        }
        /// <summary>
        /// Cancels only the play sequence, then lets the base do its own stop.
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
        /// <summary>
        /// Clears the stored scene parameter, selection, score and user data before building the
        /// UI, so the title always starts without a logged-in user.
        /// </summary>
        IEnumerator LoadSequence(Action onFinished)
        {
            Debug.Log("SceneTitle.LoadSequence.0");
            base.Load(null);

            App.Inst.dataMgr.DeleteSceneParameter();
            App.Inst.dataMgr.DeleteSelectedInfo();
            App.Inst.dataMgr.DeleteScoreInfo();
            App.Inst.dataMgr.DeleteUserInfo();            

            uiTitleMgr.Create();
            Debug.Log("SceneTitle.LoadSequence.1");
            // Waits one frame after Create before the panels are shown.
            yield return null;

            // 월드
            uiTitleMgr.world.Show();

            // 스크롤
            uiTitleMgr.scroll.Show();

            uiTitleMgr.zalreRio.Show();

            // 제목
            uiTitleMgr.title.Show();

            // 메뉴
            uiTitleMgr.menu.Show();

            // 로긴
            uiTitleMgr.logIn.Hide();

            Debug.Log("SceneTitle.LoadSequence.2");
            // Null-conditional, so Load may be called with a null callback.
            onFinished?.Invoke();
            Debug.Log("SceneTitle.LoadSequence.3");
        }
        /// <summary>
        /// Hides the panels in the reverse of the order LoadSequence showed them.
        /// </summary>
        IEnumerator UnloadSequence(Action onFinished)
        {
            uiTitleMgr.logIn.Hide();
            uiTitleMgr.menu.Hide();
            uiTitleMgr.title.Hide();
            uiTitleMgr.zalreRio.Hide();
            uiTitleMgr.scroll.Hide();
            uiTitleMgr.world.Hide();
            // Waits one frame between the Hide calls and Delete, then tears down the UI before the
            // base unload.
            yield return null;

            uiTitleMgr.Delete();

            base.Unload(null);

            onFinished?.Invoke();
        }
        /// <summary>
        /// Control flow: fetch notices, hide the fader, start the intro voice, check the version,
        /// install handlers, then poll the captured sceneStatus until a login finishes. After that
        /// it detaches handlers, fades out and publishes the result through CurStatus.
        /// </summary>
        IEnumerator PlaySequence(object parameter)
        {
            Debug.Log("SceneTitle.PlaySequence.0" + "  parameter: " + parameter);

            NoticeRes noticeRes = null;
            // The callback assigns the response cast to NoticeRes. The loop below leaves only once
            // that cast gives a non-null value.
            App.Inst.networkMgr.SendAPIReq(new NoticeReq { onResult = delegate (APIReq _req, APIRes _res)
            {
                noticeRes = _res as NoticeRes;

                Debug.Log("SceneTitle.PlaySequence.noticeRes.onResult" + "  noticeRes: " + noticeRes);
            }});
            while (noticeRes == null)
            {
                yield return null;
            }
            // On success a null notice_list still empties the stored list, so notices from an
            // earlier visit are not kept.
            if (noticeRes.IsSuccess())
            {
                Debug.Log("SceneTitle.PlaySequence.noticeRes is success." + "  noticeRes.notice_list: " + noticeRes.notice_list);
                if(noticeRes.notice_list != null)
                {
                    App.Inst.dataMgr.noticeInfos = noticeRes.notice_list;
                }
                else
                {
                    App.Inst.dataMgr.noticeInfos.Clear();
                }
            }
            else
            {
                App.Inst.dataMgr.noticeInfos.Clear();
                Debug.Log("SceneTitle.PlaySequence.noticeRes is failed.");
            }

            // dirCount counts UI transitions still running. Each Show or Hide increments it, and
            // its callback decrements it. sceneStatus is captured by the login callback, which is
            // how a click ends the wait loop further down.
            int dirCount = 0;
            SceneBase.Status sceneStatus = SceneBase.Status.RUN;

            // 페이더
            if (App.Inst.uiCommonMgr.fader.IsShow())
            {
                // The fader hide is waited on only if the fader is showing. Otherwise there is
                // nothing to wait for.
                ++dirCount;
                App.Inst.uiCommonMgr.fader.Hide(delegate
                {
                    --dirCount;
                });
                while (dirCount > 0)
                {
                    yield return null;
                }
            }

            // Started without waiting, so the intro voice plays alongside the version check and
            // the menu.
            _corMent = StartCoroutine(StartMent());

            Debug.Log("SceneTitle.PlaySequence.1");

            // 버전 체크
            if (App.Inst.dataMgr.VersionGabOfFirst() > 0)
            {
                // A positive first version gap shows the required-update message. The gaps are
                // tested in order: first, then second with first at zero, then third with both at
                // zero. For example, gaps 0, 0, 2 reach the optional message, while gaps 0, 1, 5
                // stop at the required one.
                App.Inst.uiCommonMgr.messageBox.SetMessage("새 버전 알림(필수)", "최신 버전으로만 실행하실 수 있습니다.\n\n---------", "지금 새 버전을 받으시겠어요?");
                App.Inst.uiCommonMgr.messageBox.Show(delegate
                {
                });

            }
            else if (App.Inst.dataMgr.VersionGabOfFirst() == 0 && App.Inst.dataMgr.VersionGabOfSecond() > 0)
            {
                App.Inst.uiCommonMgr.messageBox.SetMessage("새 버전 알림(필수)", "최신 버전으로만 실행하실 수 있습니다.\n\n---------", "지금 새 버전을 받으시겠어요?");
                App.Inst.uiCommonMgr.messageBox.Show(delegate
                {
                });
            }
            else if (App.Inst.dataMgr.VersionGabOfFirst() == 0 && App.Inst.dataMgr.VersionGabOfSecond() == 0 && App.Inst.dataMgr.VersionGabOfThird() > 0)
            {
                App.Inst.uiCommonMgr.messageBox.SetMessage("새 버전 알림(선택)", "새로운 버전이 출시 되었습니다.\n\n---------", "지금 새 버전을 받으시겠어요?");
                App.Inst.uiCommonMgr.messageBox.Show(delegate
                {
                });
            }

            // Installed once for all three version messages. The login EXIT path later replaces
            // this handler with its own.
            App.Inst.uiCommonMgr.messageBox.onClick = delegate (UIMessageBox.Click _msgClick, string _id)
            {
                AudioController.Play("acti_click");

                Debug.Log("SceneTitle.PlaySequence.messageBox.onClick" + "  App.Inst.uiCommonMgr.messageBox.onClick" + "  _msgClick." + _msgClick.ToString());

                switch (_msgClick)
                {
                    case UIMessageBox.Click.YES:

                        Debug.Log("SceneTitle.PlaySequence.messageBox.onClick.YES" + "  UNITY_STANDALONE(PC & Mac etc).");
                        
                        if ("32".Equals("32"))
                        {
                            Application.OpenURL(App.Inst.dataMgr.masterConfig.fetch_pc_real_32);

                        }
                        else
                        {
                            Application.OpenURL(App.Inst.dataMgr.masterConfig.fetch_pc_real_64);

                        }

                        // After opening the download page, YES always quits the application.
                        Application.Quit();

                        break;

                    case UIMessageBox.Click.NO:

                        // Mirrors the required cases: any first or second gap of 1 or more quits.
                        // Otherwise, for example gaps 0, 0, 3, the box is just hidden and the
                        // title stays usable.
                        if (App.Inst.dataMgr.VersionGabOfFirst() >= 1 || App.Inst.dataMgr.VersionGabOfSecond() >= 1)
                        {
                            Application.Quit();
                        }
                        else
                        {
                            App.Inst.uiCommonMgr.messageBox.Hide(delegate
                            {
                            });
                        }

                        break;
                }

            };

            // Only CLOSE is handled, and it hides the privacy panel.
            App.Inst.uiCommonMgr.privacyRight.onClick = delegate (UIPrivacyRight.Click _msgClick)
            {
                AudioController.Play("acti_click");
                switch (_msgClick)
                {
                    case UIPrivacyRight.Click.CLOSE:
                        App.Inst.uiCommonMgr.privacyRight.Hide(delegate
                        {

                        });
                        break;
                }
            };

            // 기본 버튼 액션
            uiTitleMgr.menu.onClick = delegate (UITitleMenu.Click _click)
            {
                AudioController.Play("acti_click");

                // While a login request chain runs, every menu click is ignored, after the click
                // sound has played.
                if (_corLogIn != null)
                {
                    return;
                }

                switch (_click)
                {
                    // 로긴 화면
                    case UITitleMenu.Click.GO:
                        uiTitleMgr.menu.Hide(delegate
                        {
                        });

                        uiTitleMgr.logIn.Show(delegate
                        {

                        });
                        break;

                    case UITitleMenu.Click.EXIT:
                        // EXIT reuses the login handler's exit confirmation instead of its own.
                        // This works because logIn.onClick is assigned later in the same frame,
                        // with no yield in between, before any click can arrive.
                        uiTitleMgr.logIn.onClick(UITitleLogIn.Click.EXIT, "", "");
                        break;
                }
            };

            // 로긴
            uiTitleMgr.logIn.onClick = delegate (UITitleLogIn.Click _click, string _id, string _password)
            {
                AudioController.Play("acti_click");

                switch (_click)
                {
                    case UITitleLogIn.Click.LOG_IN:

                        // A second LOG_IN while _corLogIn is set does nothing, so only one request
                        // chain can run at a time.
                        if (_corLogIn == null)
                        {
                            _corLogIn = StartCoroutine(LogIn(_id, _password, delegate (bool _isSuccess)
                            {
                                if (_isSuccess)
                                {
                                    // On success the status changes only after the login panel has
                                    // finished hiding. That change ends the wait loop in
                                    // PlaySequence.
                                    uiTitleMgr.logIn.Hide(delegate
                                    {
                                        sceneStatus = SceneBase.Status.FINISH_GO_TO_NEXT;
                                    });
                                }
                                else
                                {
                                    // Any failed step of LogIn shows this same notice, whether it
                                    // was the login itself or a later data request.
                                    App.Inst.uiCommonMgr.noticeBox.SetMessage("로그인 실패", "아이디와 비밀번호가 일치하지 않습니다.", "");
                                    App.Inst.uiCommonMgr.noticeBox.Show(delegate
                                    {

                                    });

                                    // Assigned after Show, and any button of the notice box just
                                    // hides it.
                                    App.Inst.uiCommonMgr.noticeBox.onClick = delegate (UIMessageBox.Click _msgClick, string _msgId)
                                    {
                                        App.Inst.uiCommonMgr.noticeBox.Hide(delegate
                                        {

                                        });
                                    };
                                }
                            }));
                        }
                        break;

                    case UITitleLogIn.Click.EXIT:

                        // Reuses the shared message box and overwrites its onClick, replacing the
                        // version-check handler installed earlier.
                        App.Inst.uiCommonMgr.messageBox.SetMessage("EXIT", "지금 종료하시면\n다시 시작하셔야 합니다.", "종료하시겠습니까?");
                        App.Inst.uiCommonMgr.messageBox.Show(delegate
                        {

                        });

                        App.Inst.uiCommonMgr.messageBox.onClick = delegate (UIMessageBox.Click _msgClick, string _msgId)
                        {
                            Debug.Log("SceneTitle.uiTitleMgr.logIn.onClick.UITitleLogIn.Click.EXIT" + "  _msgClick: " + _msgClick + "  _id: " + _msgId + "  _corLogIn: " + _corLogIn) ;

                            AudioController.Play("acti_click");

                            // Clicks are ignored while a login is running, so the box stays open
                            // until the login ends.
                            if (_corLogIn != null)
                            {
                                return;
                            }

                            switch (_msgClick)
                            {
                                case UIMessageBox.Click.YES:

                                    // Quits only when the id passed back equals "EXIT" after the
                                    // box is hidden. Any other id, or an empty one, just hides the
                                    // box.
                                    if (string.IsNullOrEmpty(_msgId) == false && _msgId.Equals("EXIT"))
                                    {
                                        Debug.Log("SceneTitle.uiTitleMgr.logIn.onClick.UITitleLogIn.Click.EXIT.UIMessageBox.Click.YES");
                                        App.Inst.uiCommonMgr.messageBox.Hide(delegate
                                        {
                                            Application.Quit();
                                        });
                                    }
                                    else
                                    {
                                        App.Inst.uiCommonMgr.messageBox.Hide(delegate
                                        {

                                        });
                                    }
                                    break;

                                case UIMessageBox.Click.NO:
                                    App.Inst.uiCommonMgr.messageBox.Hide(delegate
                                    {

                                    });
                                    break;
                            }
                        };
                        break;

                    case UITitleLogIn.Click.PRIVACY:

                        App.Inst.uiCommonMgr.privacyRight.Show(delegate
                        {

                        });
                        break;
                }
            };

            Debug.Log("SceneTitle.PlaySequence.2" + "  sceneStatus: " + sceneStatus);

            // 로직 대기
            while (sceneStatus == SceneBase.Status.RUN)
            {
                yield return null;
            }

            // Detaches the handlers once the scene is leaving, so later clicks cannot start
            // another login or reopen dialogs on this scene.
            uiTitleMgr.logIn.onClick = null;
            uiTitleMgr.menu.onClick = null;
            App.Inst.uiCommonMgr.messageBox.onClick = null;

            // Stops the intro voice or the title music, whichever is currently running.
            StopMent();

            Debug.Log("SceneTitle.PlaySequence.3");

            // 페이더
            ++dirCount;
            // Unlike the opening fade, this fade-in is always waited on before the status is
            // published.
            App.Inst.uiCommonMgr.fader.Show(delegate
            {
                --dirCount;
            });
            while (dirCount > 0)
            {
                yield return null;
            }

            // Cleared before CurStatus changes, so a later Stop does not try to stop this finished
            // coroutine.
            _corPlaySequence = null;

            // Copies the final local status, FINISH_GO_TO_NEXT after a successful login, and
            // passes no parameter with it.
            CurStatus = sceneStatus;
            CurStatusParameter = null;

            Debug.Log("SceneTitle.PlaySequence.4 end");
        }

        // 인트로 멘트
        IEnumerator StartMent()
        {
            // Polls the voice each frame and starts the looping title music only after the voice
            // has finished.
            _ment = AudioController.Play("hellowelcomtosejongphonicsai");
            while (_ment.IsPlaying())
            {
                yield return null;
            }

            _ment = null;
            AudioController.PlayMusic("title", 1f, 0f, 0f);
            _corMent = null;
        }
        /// <summary>
        /// Safe to call at any point: each step checks its handle, and the music stop runs either
        /// way with the same 0.1 fade used for the voice.
        /// </summary>
        void StopMent()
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

            AudioController.StopMusic(0.1f);
        }

        // 로긴
        IEnumerator LogIn(string userId, string userPwd, Action<bool> onFinished)
        {
            Debug.Log("SceneTitle.Login.0");
            
            // 로그인 요청
            {
                // Every step below waits the same way: the local stays null until onResult
                // delivers a response of the expected type.
                LogInRes logInRes = null;
                App.Inst.networkMgr.SendAPIReq(new LogInReq
                {
                    userId = userId, 
                    userPwd = userPwd,
                    onResult = delegate (APIReq _req, APIRes _res)
                    {
                        logInRes = _res as LogInRes;
                    }
                });
                while (logInRes == null)
                {
                    yield return null;
                }

                if (logInRes.IsSuccess() == false)
                {
                    onFinished?.Invoke(false);
                    _corLogIn = null;
                    yield break;
                }
                // Stored before the later requests, which read it back through dataMgr.authKey.
                App.Inst.dataMgr.SetAuthKey(logInRes.authKey);
            }
            
            App.Inst.dataMgr.SetUserId(userId);


            // 유요자 정보 요청
            {
                UserInfoRes userInfoRes = null;
                App.Inst.networkMgr.SendAPIReq(new UserInfoReq
                {
                    authKey = App.Inst.dataMgr.authKey,
                    onResult = delegate (APIReq _req, APIRes _res)
                    {
                        userInfoRes = _res as UserInfoRes;
                    }
                });
                Debug.Log("SceneTitle.LogIn.1");
                while (userInfoRes == null)
                {
                    yield return null;
                }
                Debug.Log("SceneTitle.LogIn.2");
                Debug.Log("SceneTitle.LogIn.2.1" + "  userInfoRes: " + userInfoRes.return_cd);
                Debug.Log("SceneTitle.LogIn.2.2" + "  userInfoRes: " + userInfoRes.return_msg);
                Debug.Log("SceneTitle.LogIn.2.3" + "  userInfoRes: " + userInfoRes.user_info);
                

                if (userInfoRes.IsSuccess() == false)
                {
                    onFinished?.Invoke(false);
                    _corLogIn = null;
                    yield break;
                }

                // Login details are saved through the UI only when user info came back. Otherwise
                // the names are set to empty strings and nothing is saved.
                if (userInfoRes.user_info != null)
                {
                    App.Inst.dataMgr.SetAcademyName(userInfoRes.user_info.academyName);
                    App.Inst.dataMgr.SetClassName(userInfoRes.user_info.className);
                    App.Inst.dataMgr.SetUserName(userInfoRes.user_info.userName);

                    uiTitleMgr.logIn.SaveLoginInfo();
                }
                else
                {
                    App.Inst.dataMgr.SetAcademyName(string.Empty);
                    App.Inst.dataMgr.SetClassName(string.Empty);
                    App.Inst.dataMgr.SetUserName(string.Empty);
                }
            }

            // 별 개수 가져오기
            {
                RetrieveStarPointRes retrieveStarPointRes = null;
                App.Inst.networkMgr.SendAPIReq(new RetrieveStarPointReq
                {
                    authKey = App.Inst.dataMgr.authKey,
                    onResult = delegate (APIReq _req, APIRes _res)
                    {
                        retrieveStarPointRes = _res as RetrieveStarPointRes;
                    }
                });
                while (retrieveStarPointRes == null)
                {
                    yield return null;
                }

                // A failed star-count request fails the whole login, even though the earlier steps
                // succeeded.
                if (retrieveStarPointRes.IsSuccess() == false)
                {
                    onFinished?.Invoke(false);
                    _corLogIn = null;
                    yield break;
                }
                App.Inst.dataMgr.SetStarCount(retrieveStarPointRes.starPoint);
            }
            
            // 데이터 가져오기
            {
                RetrieveDataRes retrieveDataRes = null;
                App.Inst.networkMgr.SendAPIReq(new RetrieveDataReq
                {
                    authKey = App.Inst.dataMgr.authKey, 
                    onResult = delegate (APIReq _req, APIRes _res)
                    {
                        retrieveDataRes = _res as RetrieveDataRes;

                    }
                });
                while (retrieveDataRes == null)
                {
                    yield return null;
                }

                if(retrieveDataRes.IsSuccess() == false)
                {
                    onFinished?.Invoke(false);
                    _corLogIn = null;
                    yield break;
                }

                // Existing scores are cleared first, so only the server's list remains. An entry
                // whose JSON does not give a score info is skipped, and a null list leaves no
                // scores at all.
                App.Inst.dataMgr.ClearScoreInfos();
                if (retrieveDataRes.save_data_list != null)
                {
                    foreach (var _saveData in retrieveDataRes.save_data_list)
                    {
                        var scoreInfo = App.Inst.dataMgr.Json2ScoreInfo(_saveData.saveData);
                        if (scoreInfo != null)
                        {
                            App.Inst.dataMgr.SetScoreInfo(_saveData.saveCode, scoreInfo);
                        }
                    }
                }
            }

            // The callback runs before _corLogIn is cleared, so while it runs the menu and exit
            // handlers still treat a login as in progress.
            onFinished?.Invoke(true);
            _corLogIn = null;
        }
    }
}
