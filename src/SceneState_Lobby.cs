/*
 * Runs the lobby and, when it finishes, picks the next state from the unit the player selected.
 * The parameter table carries the calling state's name and a score key; MakeParameter builds it
 * and the two getters read it back. The coroutine loads the lobby scene bundle, registers its
 * SceneBase, waits for Load, calls Play with the score key, then waits for LoadStaticAssetBundle
 * before polling CurStatus each frame. After the status leaves RUN it stops, unloads and releases
 * the scene and bundle. FINISH_GO_TO_NEXT leads to WordBook or Review depending on the type of
 * App.Inst.dataMgr.selectedUnitInfo; every other outcome returns to the title.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Phonics
{
    //ロビーシーン
    public class SceneState_Lobby : SceneStateBase
    {
        //呼び出し用パラメータ
        public static Hashtable MakeParameter(string fromSceneStateName, string scoreKey)
        {
            // The keys are fixed strings that the getters below must spell the same way.
            Hashtable t_param = new Hashtable();

            t_param.Add("from_scene_state_name", fromSceneStateName);
            t_param.Add("score_key", scoreKey);

            return t_param;
        }

        public string GetFromSceneStateNameByParameter()
        {
            // This state must be entered with a table from MakeParameter; a null parameter throws
            // here.
            return (string)this.parameter["from_scene_state_name"];
        }

        public string GetScoreKeyByParameter()
        {
            // Title and WordBook pass string.Empty, and Review does too, except on
            // FINISH_GO_TO_LOBBY_CURRICULUM, where the finished scene's status parameter is
            // passed; it arrives as null when it was not a string.
            return (string)this.parameter["score_key"];
        }

        public override void Enter()
        {
            base.StartCoroutine(this.Sequence());
        }

        private IEnumerator Sequence()
        {
            var dirCount = 0;

            //シーン開始
            var scenePath = string.Empty;
            AssetBundle sceneAB;
            {
                var abReq = AssetBundle.LoadFromFileAsync(SceneBase.GetScenePath("lobby"));

                yield return abReq;

                sceneAB = abReq.assetBundle;
            }

            scenePath = sceneAB.GetAllScenePaths()[0];

            yield return SceneManager.LoadSceneAsync(scenePath, LoadSceneMode.Additive);

            //Sceneの読み込みが終わっているはずなので,削除用に参照保持
            var t_scnBase = GameObject.FindObjectOfType<SceneBase>(true);
            Debug.Log("SceneState_Lobby.Sequence.0  scenePath: " + scenePath + "  t_scnBase: " + t_scnBase);
            App.Inst.SetActivatedSceneMgr(t_scnBase);

            // Incremented before Load, so a synchronous callback still balances the count.
            ++dirCount;
            App.Inst.GetActivatedScene().Load(()=>
            {
                --dirCount;
            });


            //Loadを完了待ち
            while (0 != dirCount)
            {
                yield return null;
            }

            //開始
            App.Inst.GetActivatedScene().Play(this.GetScoreKeyByParameter());


            //音声解析用モデルのアセットバンドルロードと初期化
            {
                // Play has already been called, so the lobby scene is running while this bundle
                // loads; its status is not polled until the load completes.
                Debug.Log("SceneState_Lobby.Sequence.1  load study assetbundle start.");
                ++dirCount;
                App.Inst.GetActivatedScene().LoadStaticAssetBundle(() => 
                {
                    --dirCount;

                });

                //Loadを完了待ち
                while (0 != dirCount)
                {
                    yield return null;
                }
                Debug.Log("SceneState_Lobby.Sequence.2  load study assetbundle done.  dirCount: " + dirCount);
            }


            // Holds the last status read, which decides the next state after the scene is gone.
            SceneBase.Status sceneStatus = SceneBase.Status.RUN;

            //終了待ち
            while (true)
            {
                // シーン側からの終了フラグをチェックして抜ける
                sceneStatus = App.Inst.GetActivatedScene().CurStatus;
                if (SceneBase.Status.RUN != sceneStatus)
                {
                    break;
                }

                yield return null;
            }

            //終了
            App.Inst.GetActivatedScene().Stop();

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

            // Only FINISH_GO_TO_NEXT follows the selected unit; any other finish value, errors
            // included, goes to the title.
            if (SceneBase.Status.FINISH_GO_TO_NEXT == sceneStatus)
            {
                // Word and book units both go to SceneState_WordBook and a review unit goes to
                // SceneState_Review; a null or other unit info fails every is test and falls back
                // to the title.
                if(App.Inst.dataMgr.selectedUnitInfo is DataMgr.SelectedWordUnitInfo)
                {
                    //Call next scene.
                    App.Inst.sceneStateMgr.ChangeState<SceneState_WordBook>(SceneState_WordBook.MakeParameter());
                }
                else if (App.Inst.dataMgr.selectedUnitInfo is DataMgr.SelectedBookUnitInfo)
                {
                    //Call next scene.
                    App.Inst.sceneStateMgr.ChangeState<SceneState_WordBook>(SceneState_WordBook.MakeParameter());
                }
                else if (App.Inst.dataMgr.selectedUnitInfo is DataMgr.SelectedReviewUnitInfo)
                {
                    //Call next scene.
                    App.Inst.sceneStateMgr.ChangeState<SceneState_Review>(SceneState_Review.MakeParameter());
                }
                else
                {
                    //Call next scene.
                    App.Inst.sceneStateMgr.ChangeState<SceneState_Title>(SceneState_Title.MakeParameter());
                }

            }
            else
            {
                //Call next scene.
                App.Inst.sceneStateMgr.ChangeState<SceneState_Title>(SceneState_Title.MakeParameter());
            }
        }
    }
}
