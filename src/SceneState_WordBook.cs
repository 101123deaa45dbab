/*
 * Runs the word book scene over a curriculum prepared by App.Inst.dataMgr, then picks the next
 * state from how the scene finished. BuildCurriculumSceneParameters is called before the scene
 * bundle loads, and ClearCurriculumSceneParameters only after the scene and bundle are released,
 * so the curriculum data lasts for the scene's whole life. The scene is loaded additively,
 * registered with App.Inst, loaded, played with no parameter and polled each frame until its
 * status leaves RUN. Finishing or leaving for the lobby goes to the lobby, a curriculum exit also
 * passes the scene's status parameter, and title, error or any other status returns to the title.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Phonics
{
    //ワードブックシーン
    public class SceneState_WordBook : SceneStateBase
    {
        //呼び出し用パラメータ
        public static Hashtable MakeParameter()
        {
            // Returns null; this coroutine never reads parameter.
            return null;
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

            SceneBase.Status sceneStatus = SceneBase.Status.RUN;

            //一連の学習内容作成
            App.Inst.dataMgr.BuildCurriculumSceneParameters();

            AssetBundle sceneAB;
            {
                var abPath = SceneBase.GetScenePath("word_book");

                Debug.Log("SceneState_WordBook.Sequence.0   start  AssetBundle.LoadFromFileAsync()  path: " + abPath);
                var abReq = AssetBundle.LoadFromFileAsync(abPath);
                yield return abReq;

                sceneAB = abReq.assetBundle;
            }

            // Only the first scene path is used; a bundle without scenes throws here.
            scenePath = sceneAB.GetAllScenePaths()[0];

            Debug.Log("SceneState_WordBook.Sequence.1   start  SceneManager.LoadSceneAsync()  scenePath: " + scenePath);
            yield return SceneManager.LoadSceneAsync(scenePath, LoadSceneMode.Additive);

            //Sceneの読み込みが終わっているはずなので,削除用に参照保持
            App.Inst.SetActivatedSceneMgr(GameObject.FindObjectOfType<SceneBase>(true));

            // Incremented before Load, so a callback that runs synchronously inside Load still
            // brings the count back to zero.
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
            // Play receives null here, unlike the lobby's score key and the review parameters.
            App.Inst.GetActivatedScene().Play(null);

            //終了待ち
            object sceneStatusParameter = null;
            while (true)
            {
                sceneStatus = App.Inst.GetActivatedScene().CurStatus;
                // Read on the same frame as the status, so the value captured at the break belongs
                // to the finishing status.
                sceneStatusParameter = App.Inst.GetActivatedScene().CurStatusParameter;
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

            // The registration is dropped before UnloadSceneAsync destroys the SceneBase it points
            // to.
            App.Inst.SetActivatedSceneMgr(null);
            yield return SceneManager.UnloadSceneAsync(scenePath);
            sceneAB.Unload(true);

            //一連の学習内容破棄
            App.Inst.dataMgr.ClearCurriculumSceneParameters();

            // FINISH_GO_TO_NEXT and FINISH_GO_TO_LOBBY both reach the lobby with an empty key; the
            // lobby then chooses again from selectedUnitInfo, which can lead back to this state.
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
                // Catches any status without its own case, such as TRY_AGAIN.
                default:
                    //Call next scene.
                    App.Inst.sceneStateMgr.ChangeState<SceneState_Title>(SceneState_Title.MakeParameter());
                    break;
            }
        }
    }
}
