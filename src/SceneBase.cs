/*
 * Provides the shared base for scene MonoBehaviours: a status that a subclass sets when its
 * sequence ends, a Load step that fits every child CanvasScaler to the display's aspect ratio, and
 * coroutines that load two shared asset bundles and send save requests through the network
 * manager. The image and voice bundles are static fields, so all scenes share one copy, loaded by
 * the first LoadStaticAssetBundle call that finds each field null. SaveStarCount and SaveData poll
 * once per frame until the request's callback supplies a response, then pass its success flag on.
 * The path helpers append fixed names under the streaming assets folder.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace Phonics
{
	public abstract class SceneBase : MonoBehaviour
    {
        /// <summary>
        /// Outcome of a scene's sequence. RUN keeps the sequence going, and each FINISH_ value
        /// names where control goes next; callers read it through CurStatus.
        /// </summary>
        public enum Status
        {
            RUN,

            WAIT_FOR_VIDEO_PLAY,

            FINISH_GO_TO_TITLE,

            FINISH_GO_TO_LOBBY,
            FINISH_GO_TO_LOBBY_CURRICULUM,
            FINISH_GO_TO_NEXT,

            FINISH_ERROR,

            TRY_AGAIN,
        }

        /// <summary>
        /// Static so that every scene instance uses the same loaded bundle;
        /// LoadSequenceStaticAssetBundle fills these fields.
        /// </summary>
        protected static AssetBundle _imageAB;
        protected static AssetBundle _voiceAB;

        public Status CurStatus
        {
            get;
            protected set;
        }

        /// <summary>
        /// Optional data that goes with CurStatus; Load resets it to null.
        /// </summary>
        public object CurStatusParameter
        {
            get;
            protected set;
        }

        /// <summary>
        /// Polled by holdHere: setting it to true releases one wait, and holdHere then sets it back
        /// to false.
        /// </summary>
        public bool goNext = false;

        /// <summary>
        /// Resets the status to RUN, then gives every child CanvasScaler the same match value,
        /// chosen from the first scaler's reference resolution, and finally calls onFinished
        /// synchronously.
        /// </summary>
        public virtual void Load(System.Action onFinished)
        {
            CurStatus = Status.RUN;
            CurStatusParameter = null;

            Debug.Log("SceneBase.Load.0");

            var canvasScalers = GetComponentsInChildren<CanvasScaler>();

            //  참조 해상도의 비율입니다.
            var referenceResolutionRatio = canvasScalers[0].referenceResolution.x / canvasScalers[0].referenceResolution.y;
            //  현재 해상도의 비율입니다.
            var systemResolutionRatio = (float)Display.main.systemWidth / Display.main.systemHeight;

            // Example: a 1920x1080 reference gives a ratio of 1.78. A 1024x768 display gives 1.33,
            // so the reference is wider, the value is 0, and the scalers match width so the full
            // width stays on screen. A 2560x1080 display gives 2.37, so the value is 1 and the
            // scalers match height.
            var matchWidthOrHeight = referenceResolutionRatio >= systemResolutionRatio ? 0 : 1;

            foreach (var canvasScaler in canvasScalers)
            {
                canvasScaler.matchWidthOrHeight = matchWidthOrHeight;
            }

            onFinished?.Invoke();
        }

        public void LoadStaticAssetBundle(System.Action onFinished)
        {
            Debug.Log("SceneBase.LoadStaticAssetBundle.0");

            // Runs as a coroutine on this object, so onFinished fires later, after both loads have
            // finished.
            StartCoroutine(LoadSequenceStaticAssetBundle(onFinished));
        }

        IEnumerator LoadSequenceStaticAssetBundle(System.Action onFinished)
        {
            {
                // The load is skipped when an earlier scene has already filled the static field.
                // Images load first, then voices, one after the other.
                if (_imageAB == null)
                {
                    var t_imgPath = SceneBase.GetImagePath();
                    Debug.Log("SceneBase.LoadSequenceStaticAssetBundle.1.1  load image assetbundle.  t_imgPath: " + t_imgPath);
                    AssetBundleCreateRequest abReq = AssetBundle.LoadFromFileAsync(t_imgPath);

                    yield return abReq;

                    // If the file cannot be loaded, assetBundle is null, so the field stays null
                    // and a later call will try the load again.
                    _imageAB = abReq.assetBundle;
                }

                if (_voiceAB == null)
                {
                    var t_voicePath = SceneBase.GetVoicePath();
                    AssetBundleCreateRequest abReq = AssetBundle.LoadFromFileAsync(t_voicePath);

                    yield return abReq;

                    _voiceAB = abReq.assetBundle;
                }
            }

            // Called whether or not the bundles loaded, so this callback does not tell success
            // from failure.
            onFinished?.Invoke();
        }

        /// <summary>
        /// The default version has nothing to release and calls back immediately.
        /// </summary>
        public virtual void Unload(System.Action onFinished)
        {
            onFinished?.Invoke();
        }

        public virtual void Play(object parameter)
        {
        }

        public virtual void Stop()
        {
        }

        /// <summary>
        /// Sends the star count as a string, then yields each frame until onResult stores a
        /// non-null SaveStarPointRes, and reports IsSuccess to onFinished.
        /// </summary>
        protected IEnumerator SaveStarCount(int starCount, System.Action<bool> onFinished)
        {
            SaveStarPointRes saveStarPointRes = null;

            App.Inst.networkMgr.SendAPIReq(new SaveStarPointReq()
            {
                authKey = App.Inst.dataMgr.authKey,
                starPoint = starCount.ToString(),
                onResult = (_req, _res) =>
                {
                    saveStarPointRes = _res as SaveStarPointRes;
                },
            });

            while (saveStarPointRes == null)
            {
                yield return null;
            }

            onFinished?.Invoke(saveStarPointRes.IsSuccess());
        }

        /// <summary>
        /// Serializes scoreInfo through ScoreInfo2Json and stores it under the save code key. It
        /// then waits, as SaveStarCount does, for a SaveDataRes before reporting success.
        /// </summary>
        protected IEnumerator SaveData(string key, DataMgr.ScoreInfo scoreInfo, System.Action<bool> onFinished)
        {
            SaveDataRes saveDataRes = null;
            App.Inst.networkMgr.SendAPIReq(new SaveDataReq()
            {
                authKey = App.Inst.dataMgr.authKey,
                saveCode = key,
                saveData = App.Inst.dataMgr.ScoreInfo2Json(scoreInfo),

                onResult = (_req, _res) =>
                {
                    saveDataRes = _res as SaveDataRes;
                },
            });
            while (saveDataRes == null)
            {
                yield return null;
            }
            onFinished?.Invoke(saveDataRes.IsSuccess());
        }

        /////////////หยุด Sequence ที่ print(a) ต่อไว้ เอาไว้ดูว่า timing มันถึงจุดที่ error เด้งออกมารึยัง////////////////
        protected IEnumerator  holdHere(int a)
        {
            // Logs a, then yields each frame until goNext is set from outside.
            print(a);
            while (!goNext)
            {
                yield return null;
            }
            goNext = false;
        }

        public static string GetScenePath(string sceneName)
        {
            // Plain concatenation, so sceneName "Intro" gives the streaming assets path followed
            // by "/Windows/Intro.scene".
            return Application.streamingAssetsPath + "/Windows/" + sceneName + ".scene";
        }

        public static string GetVoicePath()
        {
            return Application.streamingAssetsPath + "/Windows/voices.sound";
        }

        public static string GetImagePath()
        {
            return Application.streamingAssetsPath + "/Windows/images.image";
        }
    }
}
