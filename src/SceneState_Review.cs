/*
 * Runs a review session as a chain of sub-scenes described by App.Inst.dataMgr, then leaves for
 * the lobby or the title. After BuildCurriculumSceneParameters, each outer pass takes the active
 * parameter list. For each entry it loads the review_a or review_b scene bundle, plays it with
 * recordVideoClip attached, waits until its status leaves RUN, then stops and unloads everything.
 * When every entry of a list finishes with FINISH_GO_TO_NEXT, dataMgr is advanced to the next
 * list; most other results end the session. Once GetActivatedSceneParamters returns null, the
 * session counts as finished, the curriculum data is cleared and the final status picks the next
 * state.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Video;

namespace Phonics
{
    //復習シーン
    public class SceneState_Review : SceneStateBase
    {
        /// <summary>
        /// Lent to each review parameter only while its scene plays, and taken back after Stop.
        /// </summary>
        public VideoClip recordVideoClip;

        //呼び出し用パラメータ
        public static Hashtable MakeParameter()
        {

            return null;
        }

        public override void Enter()
        {
            base.StartCoroutine(this.Sequence());
        }

        private IEnumerator Sequence()
        {
            SceneBase.Status sceneStatus = SceneBase.Status.RUN;
            // Kept across passes; only FINISH_GO_TO_LOBBY_CURRICULUM sets it, and the lobby
            // receives it as its score key.
            object sceneStatusParameter = null;

            // Paired with ClearCurriculumSceneParameters after the loop, so every
            // GetActivatedSceneParamters call falls between the two.
            App.Inst.dataMgr.BuildCurriculumSceneParameters();
            // Each pass handles one parameter list; the loop ends once a pass sets sceneStatus to
            // anything other than RUN.
            while (SceneBase.Status.RUN == sceneStatus)
            {
                var sceneParams = App.Inst.dataMgr.GetActivatedSceneParamters();
                // A null list means nothing is left and counts as a normal finish; continue
                // re-tests the loop condition, which is now false.
                if (null == sceneParams)
                {
                    sceneStatus = SceneBase.Status.FINISH_GO_TO_NEXT;
                    continue;
                }


                // Stays RUN if the list is empty, and the switch below maps that to FINISH_ERROR.
                SceneBase.Status resultSceneState = SceneBase.Status.RUN;
                object resultSceneStatusParameter = null;

                var dirCount = 0;

                AssetBundle sceneAB = null;
                var scenePath = string.Empty;

                foreach (DataMgr.SceneParameter sceneParam in sceneParams)
                {
                    //初期化
                    resultSceneState = SceneBase.Status.RUN;
                    // Reset per entry, so an entry of neither review type leaves RUN rather than
                    // the previous entry's result, and the check below then breaks out with RUN.
                    resultSceneStatusParameter = null;

                    //シーン開始
                    if(sceneParam is DataMgr.Review_A_ViewParameter)
                    {
                        // The review_a and review_b branches run the same steps and differ only in
                        // the bundle name and the parameter type.
                        var abReq = AssetBundle.LoadFromFileAsync(SceneBase.GetScenePath("review_a"));
                        yield return abReq;
                        sceneAB = abReq.assetBundle;
                        scenePath = sceneAB.GetAllScenePaths()[0];

                        yield return SceneManager.LoadSceneAsync(scenePath, LoadSceneMode.Additive);

                        //Sceneの読み込みが終わっているはずなので,削除用に参照保持
                        App.Inst.SetActivatedSceneMgr(GameObject.FindObjectOfType<SceneBase>(true));

                        // Incremented before Load, so a synchronous callback still brings the
                        // count back to zero.
                        ++dirCount;
                        App.Inst.GetActivatedScene().Load(() =>
                        {
                            --dirCount;
                        });
                        //Loadを完了待ち
                        while (0 != dirCount)
                        {
                            yield return null;
                        }

                        var reviewParamter = sceneParam as DataMgr.Review_A_ViewParameter;
                        // Attached before Play receives the parameter and detached after Stop, so
                        // the clip is only held while the scene runs.
                        reviewParamter.recordVideoClip = this.recordVideoClip;

                        App.Inst.GetActivatedScene().Play(sceneParam);
                        while (true)
                        {
                            //シーン側からの終了フラグをチェックして抜ける
                            resultSceneState = App.Inst.GetActivatedScene().CurStatus;
                            // Read on the same frame as the status, so after the break it is the
                            // value paired with the finishing status.
                            resultSceneStatusParameter = App.Inst.GetActivatedScene().CurStatusParameter;
                            if (SceneBase.Status.RUN != resultSceneState)
                            {
                                break;
                            }

                            yield return null;
                        }

                        //終了
                        App.Inst.GetActivatedScene().Stop();

                        reviewParamter.recordVideoClip = null;

                        //停止完了待ち
                        ++dirCount;
                        App.Inst.GetActivatedScene().Unload(() =>
                        {
                            --dirCount;
                        });

                        //停止完了待ち
                        while (0 != dirCount)
                        {
                            yield return null;
                        }

                        App.Inst.SetActivatedSceneMgr(null);
                        yield return SceneManager.UnloadSceneAsync(scenePath);

                        //=====
                        sceneAB.Unload(true);
                        sceneAB = null;
                    }
                    else if (sceneParam is DataMgr.Review_B_ViewParameter)
                    {
                        var abReq = AssetBundle.LoadFromFileAsync(SceneBase.GetScenePath("review_b"));
                        yield return abReq;
                        sceneAB = abReq.assetBundle;
                        scenePath = sceneAB.GetAllScenePaths()[0];

                        yield return SceneManager.LoadSceneAsync(scenePath, LoadSceneMode.Additive);

                        //Sceneの読み込みが終わっているはずなので,削除用に参照保持
                        App.Inst.SetActivatedSceneMgr(GameObject.FindObjectOfType<SceneBase>(true));

                        ++dirCount;
                        App.Inst.GetActivatedScene().Load(() =>
                        {
                            --dirCount;
                        });

                        //Loadを完了待ち
                        while (0 != dirCount)
                        {
                            yield return null;
                        }

                        var reviewParamter = sceneParam as DataMgr.Review_B_ViewParameter;
                        reviewParamter.recordVideoClip = this.recordVideoClip;

                        App.Inst.GetActivatedScene().Play(sceneParam);
                        while (true)
                        {
                            //シーン側からの終了フラグをチェックして抜ける
                            resultSceneState = App.Inst.GetActivatedScene().CurStatus;
                            resultSceneStatusParameter = App.Inst.GetActivatedScene().CurStatusParameter;
                            if (SceneBase.Status.RUN != resultSceneState)
                            {
                                break;
                            }

                            yield return null;
                        }

                        //終了
                        App.Inst.GetActivatedScene().Stop();

                        reviewParamter.recordVideoClip = null;

                        //停止完了待ち
                        ++dirCount;
                        App.Inst.GetActivatedScene().Unload(() =>
                        {
                            --dirCount;
                        });

                        //停止完了待ち
                        while (0 != dirCount)
                        {
                            yield return null;
                        }

                        App.Inst.SetActivatedSceneMgr(null);
                        yield return SceneManager.UnloadSceneAsync(scenePath);

                        //=====
                        sceneAB.Unload(true);
                        sceneAB = null;
                    }

                    // Any result other than FINISH_GO_TO_NEXT skips the remaining entries of this
                    // list; their scenes are never loaded.
                    if (SceneBase.Status.FINISH_GO_TO_NEXT != resultSceneState)
                    {
                        break;
                    }
                }



                // Maps the last handled entry's result to the session outcome. A result with no
                // case here, such as TRY_AGAIN, leaves sceneStatus at RUN, so the outer loop
                // fetches the active list again without advancing it.
                switch (resultSceneState)
                {
                    case SceneBase.Status.RUN:
                    case SceneBase.Status.FINISH_ERROR:
                        sceneStatus = SceneBase.Status.FINISH_ERROR;
                        break;
                    case SceneBase.Status.FINISH_GO_TO_TITLE:
                        sceneStatus = SceneBase.Status.FINISH_GO_TO_TITLE;
                        sceneStatusParameter = null;
                        break;
                    case SceneBase.Status.FINISH_GO_TO_LOBBY:
                        sceneStatus = SceneBase.Status.FINISH_GO_TO_LOBBY;
                        sceneStatusParameter = null;
                        break;
                    case SceneBase.Status.FINISH_GO_TO_LOBBY_CURRICULUM:
                        sceneStatus = SceneBase.Status.FINISH_GO_TO_LOBBY_CURRICULUM;
                        sceneStatusParameter = resultSceneStatusParameter;
                        break;
                    case SceneBase.Status.FINISH_GO_TO_NEXT:
                        // sceneStatus stays RUN, so the next pass takes the following list; the
                        // session ends only when no list is left or an entry stops it.
                        App.Inst.dataMgr.ActivateNextSceneParameters();
                        break;
                }

                resultSceneStatusParameter = null;
                sceneAB = null;
            }
            // Reached on every exit from the loop, so the curriculum data is always discarded
            // before leaving.
            App.Inst.dataMgr.ClearCurriculumSceneParameters();


            // Normal completion and a plain lobby exit both reach the lobby with an empty score
            // key; the runtime class name is passed as the from-state name, and errors go to the
            // title.
            switch (sceneStatus)
            {
                case SceneBase.Status.FINISH_GO_TO_TITLE:
                    //Call next scene.
                    App.Inst.sceneStateMgr.ChangeState<SceneState_Title>(SceneState_Title.MakeParameter());
                    break;
                case SceneBase.Status.FINISH_GO_TO_LOBBY:
                    //Call next scene.
                    App.Inst.sceneStateMgr.ChangeState<SceneState_Lobby>(SceneState_Lobby.MakeParameter(this.GetType().Name, string.Empty));
                    break;
                case SceneBase.Status.FINISH_GO_TO_LOBBY_CURRICULUM:
                    //Call next scene.
                    App.Inst.sceneStateMgr.ChangeState<SceneState_Lobby>(SceneState_Lobby.MakeParameter(this.GetType().Name, sceneStatusParameter as string));
                    break;
                case SceneBase.Status.FINISH_GO_TO_NEXT:
                    //Call next scene.
                    App.Inst.sceneStateMgr.ChangeState<SceneState_Lobby>(SceneState_Lobby.MakeParameter(this.GetType().Name, string.Empty));
                    break;
                case SceneBase.Status.FINISH_ERROR:
                    App.Inst.sceneStateMgr.ChangeState<SceneState_Title>(SceneState_Title.MakeParameter());
                    break;
                case SceneBase.Status.TRY_AGAIN:
                    App.Inst.sceneStateMgr.ChangeState<SceneState_Review>(SceneState_Review.MakeParameter());
                    break;
                default:
                    //Call next scene.
                    App.Inst.sceneStateMgr.ChangeState<SceneState_Title>(SceneState_Title.MakeParameter());
                    break;
            }
        }
    }
}
