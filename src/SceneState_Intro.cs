/*
 * Plays the intro video and then moves to the title state. The coroutine loads the intro scene
 * from its asset bundle additively, registers the scene's SceneBase with App.Inst, waits for the
 * scene's Load callback, plays introVideoClip and polls CurStatus each frame until it leaves RUN.
 * It then stops and unloads the scene, clears the registration, unloads the Unity scene and the
 * bundle, and calls ChangeState for SceneState_Title. dirCount counts callbacks still outstanding,
 * and each wait loop yields one frame at a time until it is back to zero.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Video;

namespace Phonics
{
    //イントロシーン
    public class SceneState_Intro : SceneStateBase
    {
        public VideoClip introVideoClip;

        //呼び出し用パラメータ
        public static Hashtable MakeParameter()
        {

            // Returns null; ChangeState stores it as this state's parameter.
            return null;
        }

        public override void Enter()
        {
            // Enter returns at once and the whole flow runs in the coroutine, which Unity stops if
            // this state's object is deactivated.
            base.StartCoroutine(this.Sequence());
        }

        private IEnumerator Sequence()
        {
            var dirCount = 0;

            //シーン開始
            var scenePath = string.Empty;
            AssetBundle sceneAB;
            {
                var abReq = AssetBundle.LoadFromFileAsync( SceneBase.GetScenePath("intro"));

                yield return abReq;

                sceneAB = abReq.assetBundle;
            }

            // Only the first scene path in the bundle is used; a bundle without scenes throws
            // here.
            scenePath = sceneAB.GetAllScenePaths()[0];
            Debug.Log("SceneState_Intro.Sequence.0  scenePath: " + scenePath);
            yield return SceneManager.LoadSceneAsync(scenePath, LoadSceneMode.Additive);

            //Sceneの読み込みが終わっているはずなので,削除用に参照保持
            Debug.Log("SceneState_Intro.Sequence.1");
            // Passing true also finds inactive objects; FindObjectOfType returns the first
            // SceneBase in any loaded scene, so the result is the intro's only while no other
            // loaded scene holds one.
            App.Inst.SetActivatedSceneMgr(GameObject.FindObjectOfType<SceneBase>(true));

            {
                var t_activeScene = App.Inst.GetActivatedScene();
                Debug.Log("SceneState_Intro.Sequence.1.1  t_activeScene: " + t_activeScene);
                // Incremented before Load, so a callback that runs synchronously inside Load still
                // brings the count back to zero.
                ++dirCount;
                t_activeScene.Load(() =>
                {
                    --dirCount;
                    Debug.Log("SceneState_Intro.Sequence.App.Inst.GetActivatedScene().Load is done.  dirCount: " + dirCount);
                });
            }


            //Loadを完了待ち
            while(0 != dirCount)
            {
                yield return null;
            }

            //動画開始
            {
                var t_activeScene = App.Inst.GetActivatedScene();

                Debug.Log("SceneState_Intro.Sequence.2  t_activeScene: " + t_activeScene + "  introVideoClip: " + introVideoClip);

                // The clip comes from this state's own field and is handed to the loaded scene's
                // Play.
                t_activeScene.Play(introVideoClip);
            }


            //動画終了待ち
            while (true)
            {
                // シーン側からの終了フラグをチェックして抜ける
                if ( SceneBase.Status.RUN != App.Inst.GetActivatedScene().CurStatus)
                {
                    break;
                }

                // Any status other than RUN ends the wait; which finish value the scene set is
                // ignored here.
                yield return null;
            }


            //動画停止
            {
                var t_activeScene = App.Inst.GetActivatedScene();
                t_activeScene.Stop();
            }


            Debug.Log("SceneState_Intro.Sequence.3  scenePath: " + scenePath);

            //動画停止を待ち
            {
                ++dirCount;
                App.Inst.GetActivatedScene().Unload(() => --dirCount);
            }

            //停止完了待ち
            while (0 != dirCount)
            {
                yield return null;
            }

            // The registration is dropped before UnloadSceneAsync destroys the SceneBase it points
            // to.
            App.Inst.SetActivatedSceneMgr(null);
            yield return SceneManager.UnloadSceneAsync(scenePath);

            Debug.Log("SceneState_Intro.Sequence.4");

            // Unload(true) also unloads the objects loaded from the bundle, so it comes after the
            // scene that used them is gone.
            sceneAB.Unload(true);

            Debug.Log("SceneState_Intro.Sequence.5");

            //Call next scene.
            App.Inst.sceneStateMgr.ChangeState<SceneState_Title>(SceneState_Title.MakeParameter());
        }
    }
}
