/*
 * Boots the app from Start. It keeps this object alive across scene loads, creates each manager in
 * a fixed order, then loads the master config in a coroutine, and starts the init scene only if
 * that load succeeds. The config is first requested with MasterConfigReq, and if that response is
 * not a success, with MasterConfigBufferReq; a successful result is stored in
 * dataMgr.masterConfig. On application quit, Delete clears the active scene and tears the managers
 * down in reverse creation order. Other code reaches every manager through the static Inst.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics {
    public class App : MonoBehaviour {
        public LogMgr logMgr;
        public NetworkMgr networkMgr;
        public TableMgr tableMgr;
        public DataMgr dataMgr;
        public CameraMgr cameraMgr;
        public UICommonMgr uiCommonMgr;
        public SceneStateMgr sceneStateMgr;
        public CstmSpeechRecognizer speechRecognizeMgr;
        public bool isDebug;

        private SceneBase _scene;
        private Coroutine _corLoadMasterConfig;

        /// <summary>
        /// Assigned in Awake and set back to null in OnApplicationQuit, so it is valid from Start
        /// onward.
        /// </summary>
        public static App Inst { get; private set; }

        public void Create() {
            Debug.Log("App.Create.0");
            Application.targetFrameRate = 60;
            DontDestroyOnLoad(gameObject);

            logMgr.Create();
            networkMgr.Create();
            tableMgr.Create();
            dataMgr.Create();
            cameraMgr.Create();
            uiCommonMgr.Create();
            sceneStateMgr.Create();
            speechRecognizeMgr.Create();

            // The handle is kept while the load runs; LoadMasterConfig sets it back to null on
            // both its success and failure exits.
            _corLoadMasterConfig = StartCoroutine(LoadMasterConfig((bool _isSuccess) => {
                if (_isSuccess) {
                    Debug.Log("App.Create.0  LoadMasterConfig done.");
                    sceneStateMgr.StartInitScene();
                }
            }));
        }

        IEnumerator LoadMasterConfig(Action<bool> onFinished) {
            Debug.Log("App.LoadMasterConfig.0");

            MasterConfigRes masterConfigRes = null;
            // The request reports through onResult, and the loop below yields one frame at a time
            // until that callback has stored a MasterConfigRes.
            Inst.networkMgr.SendAPIReq(new MasterConfigReq() {
                onResult = (APIReq _req, APIRes _res) => {
                    masterConfigRes = _res as MasterConfigRes;
                }
            });
            while (masterConfigRes == null) {
                Debug.Log("App.LoadMasterConfig.0.1  MasterConfigReq API is called.");
                yield return null;
            }

            // A failed primary response is replaced by a MasterConfigBufferReq. masterConfigRes is
            // reset to null first so the wait loop blocks again until the new reply arrives.
            if (!masterConfigRes.IsSuccess()) {
                Debug.Log("App.LoadMasterConfig.1  LoadMasterConfig is failed.");

                masterConfigRes = null;
                Inst.networkMgr.SendAPIReq(new MasterConfigBufferReq() {
                    onResult = (APIReq _req, APIRes _res) => {
                        masterConfigRes = _res as MasterConfigRes;
                    }
                });
                while (masterConfigRes == null) {
                    yield return null;
                }

                // If both requests fail, onFinished gets false, the init scene is never started
                // and dataMgr.masterConfig is not assigned.
                if (!masterConfigRes.IsSuccess()) {
                    onFinished?.Invoke(false);
                    _corLoadMasterConfig = null;
                    yield break;
                }
                dataMgr.masterConfig = masterConfigRes.masterconfig;
            }
            else {
                dataMgr.masterConfig = masterConfigRes.masterconfig;
            }

            Debug.Log("App.LoadMasterConfig.5  end of LoadMasterConfig.");
            onFinished?.Invoke(true);
            _corLoadMasterConfig = null;
        }

        /// <summary>
        /// The active scene is cleared first. The managers are then deleted in the exact reverse of
        /// the order Create used.
        /// </summary>
        public void Delete() {
            SetActivatedSceneMgr(null);

            speechRecognizeMgr.Delete();
            sceneStateMgr.Delete();
            uiCommonMgr.Delete();
            cameraMgr.Delete();
            dataMgr.Delete();
            tableMgr.Delete();
            networkMgr.Delete();
            logMgr.Delete();
        }

        public SceneBase GetActivatedScene() {
            return _scene;
        }

        public void SetActivatedSceneMgr(SceneBase scene) {
            Debug.Log("App.SetActivatedSceneMgr.0  scene: " + scene?.ToString());
            _scene = scene;
        }

        /// <summary>
        /// Awake runs before any Start, so Inst is already set when Start calls Inst.Create.
        /// </summary>
        void Awake() {
            Inst = this;
        }
        void Start() {
            Debug.Log("App.Start.0");
            Input.multiTouchEnabled = false;
            Inst.Create();
        }
        void OnApplicationQuit() {
            Inst.Delete();
            Inst = null;
        }

        public void Quit() {
            Application.Quit();
        }
    }
}
