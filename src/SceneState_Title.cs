/*
 * Loads all table data and then runs the title scene until it reports a finish.
 * App.Inst.tableMgr.Load runs first and must complete before the title bundle loads; its success
 * flag is ignored, so the flow goes on either way. The scene is then loaded additively,
 * registered, loaded, played with no parameter and polled each frame, then stopped, unloaded and
 * released. FINISH_GO_TO_NEXT leads to the lobby, and every other status re-enters the title
 * state.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Phonics
{
    //タイトルシーン
    public class SceneState_Title : SceneStateBase
    {
        //呼び出し用パラメータ
        public static Hashtable MakeParameter()
        {

            // Returns null; the title coroutine never reads parameter.
            return null;
        }

        public override void Enter()
        {
            base.StartCoroutine(this.Sequence());
        }

        private IEnumerator Sequence()
        {
            Debug.Log("SceneState_Title.Sequence.0");
            var dirCount = 0;

            //シーン開始
            string scenePath = string.Empty;

            SceneBase.Status sceneStatus = SceneBase.Status.RUN;

            //全テーブルデータロード
            ++dirCount;
            // Runs on every entry into the title, including returns from other states, so Load is
            // called again each time.
            App.Inst.tableMgr.Load((bool _isSuccess) =>
            {
                // _isSuccess is not checked, so a failed load still lets the title scene start.
                --dirCount;
            });

            //パーマネントリソースロード完了待ち
            while (0 != dirCount)
            {
                yield return null;
            }

            AssetBundle sceneAB;
            {
                var abReq = AssetBundle.LoadFromFileAsync(SceneBase.GetScenePath("title"));

                yield return abReq;

                sceneAB = abReq.assetBundle;
            }

            scenePath = sceneAB.GetAllScenePaths()[0];
            yield return SceneManager.LoadSceneAsync(scenePath, LoadSceneMode.Additive);

            //Sceneの読み込みが終わっているはずなので,削除用に参照保持
            App.Inst.SetActivatedSceneMgr(GameObject.FindObjectOfType<SceneBase>(true));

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
            App.Inst.GetActivatedScene().Play(null);

            //終了待ち
            while (true)
            {
                // Captured before the check, so the final value is still available for the switch
                // after teardown.
                sceneStatus = App.Inst.GetActivatedScene().CurStatus;
                if (SceneBase.Status.RUN != sceneStatus)
                {
                    break;
                }
                else
                {
                    yield return null;
                }
            }

            //終了
            App.Inst.GetActivatedScene().Stop();

            //停止完了待ち
            ++dirCount;
            App.Inst.GetActivatedScene().Unload(()=>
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
            // Released only after the scene that used its assets has been unloaded.
            sceneAB.Unload(true);
            // A finished log-in goes to the lobby with an empty score key. The lobby
            // decides where to go from the selected unit info, not from this status.
            switch (sceneStatus)
            {
                case SceneBase.Status.FINISH_GO_TO_NEXT:
                    {
                        //Call next scene.
                        App.Inst.sceneStateMgr.ChangeState<SceneState_Lobby>(SceneState_Lobby.MakeParameter(this.GetType().Name, string.Empty));
                    }
                    break;
                default:
                    {
                        // Re-entering this same state works because ChangeState first leaves and
                        // deactivates this object, then reactivates it and calls Enter, which
                        // starts a fresh coroutine.
                        App.Inst.sceneStateMgr.ChangeState<SceneState_Title>(SceneState_Title.MakeParameter());
                    }
                    break;
            }
        }
    }
}
