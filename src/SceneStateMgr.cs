/*
 * Runs a state machine with one active state over the SceneStateBase components found on the
 * direct children of its own transform. Create must run first: it collects those components and
 * deactivates their objects. StartInitScene then enters SceneState_EntryPoint unless isRun is
 * false. ChangeState leaves and hides the current state, then activates the collected state whose
 * exact type is T, gives it the parameter and calls Enter. Delete leaves the current state and
 * forgets all collected states.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

namespace Phonics
{
    public sealed class SceneStateMgr : MonoBehaviour
    {
        /// <summary>
        /// When false, StartInitScene returns without entering any state.
        /// </summary>
        public bool isRun = true;

        private List<SceneStateBase> _states = new List<SceneStateBase>();

        private SceneStateBase _activatedState;

        public void Create()
        {
            for (int i = 0; i < this.transform.childCount; ++i)
            {
                // Only direct children are examined; grandchildren are not searched.
                SceneStateBase t_state = this.transform.GetChild(i).GetComponent<SceneStateBase>();
                if (null == t_state)
                {
                    continue;
                }

                t_state.gameObject.SetActive(false);
                this._states.Add(t_state);
            }
        }

        public void StartInitScene()
        {
            Debug.Log("SceneStateMgr.StartInitScene.0  App.Inst.isDebug: " + App.Inst.isDebug);
            if (!this.isRun)
            {
                return;
            }

            this.ChangeState<SceneState_EntryPoint>(SceneState_EntryPoint.MakeParameter());
        }

        public void Delete()
        {
            if (null != this._activatedState)
            {
                SceneStateBase t_current = this._activatedState;
                // The field is cleared before Leave, so a ChangeState called from inside Leave
                // finds no current state to leave a second time.
                this._activatedState = null;
                t_current.Leave();
                t_current.gameObject.SetActive(false);
            }

            this._states.Clear();
        }

        public void ChangeState<T>(Hashtable parameter) where T : SceneStateBase
        {
            MonoBehaviour.print("============================");
            Debug.Log("SceneStateMgr.ChangeState.0  typeof(T): " + typeof(T) + "  _activatedState: " + _activatedState);

            if (null != this._activatedState)
            {
                SceneStateBase t_current = this._activatedState;
                this._activatedState = null;
                t_current.Leave();
                t_current.parameter = null;
                t_current.gameObject.SetActive(false);
            }

            // Types must match exactly, so a subclass of T is not found; if no collected state has
            // type T, the old state has already been left and no state becomes active.
            var nextState = this._states.Find(x => x.GetType().Equals(typeof(T)));
            Debug.Log("SceneStateMgr.ChangeState.1  state: " + nextState);

            if (null != nextState)
            {
                this._activatedState = nextState;
                this._activatedState.gameObject.SetActive(true);
                // Set before Enter, so Enter and the coroutine it starts can read it.
                this._activatedState.parameter = parameter;
                this._activatedState.Enter();
            }
        }
    }
}
