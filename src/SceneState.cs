/*
 * Defines the base for scene states, which holds an optional Hashtable parameter and empty
 * Enter/Leave hooks. It also defines the entry state, which shows the common fader and, one frame
 * later, switches the state manager to the intro state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Phonics
{
    /////////////////////////////////SceneState///////////
    public class SceneStateBase : MonoBehaviour
    {
        public Hashtable parameter;

        public virtual void Enter()
        {
        }

        public virtual void Leave()
        {
        }
    }

    public class SceneState_EntryPoint : SceneStateBase
    {
        public static Hashtable MakeParameter()
        {
            return null;
        }

        public override void Enter()
        {
            StartCoroutine(Sequence());
        }

        IEnumerator Sequence()
        {
            App.Inst.uiCommonMgr.fader.Show();

            // Waits one frame after starting the fader before the state change.
            yield return null;

            App.Inst.sceneStateMgr.ChangeState<SceneState_Intro>(SceneState_Intro.MakeParameter());
        }
    }
}
