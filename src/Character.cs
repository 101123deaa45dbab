/*
 * Drives one on-screen character: it shrinks itself on displays narrower than 16:9, toggles its
 * visibility, and plays timed attack, misfire and hurt actions. Each action first stops the
 * current one through StopAction, which fires any pending completion callback, turns off active
 * effect objects and returns the animator to IDLE. Effect objects are picked from the effects list
 * by exact GameObject name, and animator states are played by the ActionType name as a string.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Phonics
{
	public class Character : MonoBehaviour {
		public enum CharType
		{
			INVALID,
			ZALRERIO,
			MIHO,
			SAJA
		}
		public enum ActionType
		{
			INVLAID,
			IDLE,
			ATTACK,
			HURT
		}
		public CharType charType;
		public Animator anim;
		public List<GameObject> effects;

		/// <summary>
		/// Durations in seconds that each timed action waits before cleanup and its callback;
		/// misFireTime only times the MISFIRE effects, since no animation is played for a misfire.
		/// </summary>
		public float attackTime = 0.5f;
		public float misFireTime = 0.5f;
		public float hurtTime = 0.5f;		
		
		/// <summary>
		/// Pending completion callback and running action coroutine; at most one of each is held,
		/// and StopAction clears both.
		/// </summary>
		System.Action<Character> _onActionFinished;
		Coroutine _corAction;

		public void Create()
		{
			// Scales down only when the display is narrower than 1280:720; for example 1024x768
			// gives 1.333 against 1.778, so local position and scale are multiplied by 0.75, while
			// wider displays keep their layout.
			var standardAspect = 1280.0f / 720.0f;
			var aspect = (float)Display.main.systemWidth / (float)Display.main.systemHeight;
			if (standardAspect >= aspect)
			{
				transform.localPosition *= (aspect/standardAspect);
				transform.localScale *= (aspect/standardAspect);
			}
			gameObject.SetActive(false);
		}

		public void Delete()
		{
			// Passes false so the IDLE animation is not played on an object that is about to be
			// deactivated.
			StopAction(false);
			gameObject.SetActive(false);
		}

		public void Show()
		{
			gameObject.SetActive(true);
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}

		public void Idle()
		{
			StopAction(true);
		}

		public void Attack()
		{
			// This overload starts no coroutine, so its ATTACK effects and animation stay until
			// the next action or Idle stops them, and no callback fires.
			StopAction(true);
			var atkEffects = effects.FindAll(x => x.name.Equals("ATTACK"));
			if (atkEffects != null)
			{
				foreach (var obj in atkEffects)
				{
					obj.SetActive(true);
				}
			}
			anim.Play(ActionType.ATTACK.ToString());
		}

		public void Attack(System.Action<Character> onActionFinished)
		{
			StopAction(true);	
			// Stored after StopAction so the stop fires the previous action's callback, not this
			// one.
			_onActionFinished = onActionFinished;
			_corAction = StartCoroutine(CorAttack());
		}

		public void MissFire(System.Action<Character> onActionFinished)
		{
			StopAction(true);	
			_onActionFinished = onActionFinished;
			_corAction = StartCoroutine(CorMissFire());
		}



		public void Hurt(System.Action<Character> onActionFinished)
		{
			StopAction(true);
			_onActionFinished = onActionFinished;
			_corAction = StartCoroutine(CorHurt());
		}

		void StopAction(bool isApplyAnimation = true)
		{
			if (_corAction != null)
			{
				StopCoroutine(_corAction);
				_corAction = null;
			}

            if (_onActionFinished != null)
            {
                // The field is cleared before the call, so a callback that starts another action
                // does not get its own callback fired again; that action is then stopped in turn,
                // so its callback fires once and its coroutine is not left running.
                var callback = _onActionFinished;
                _onActionFinished = null;
                callback(this);
                StopAction(isApplyAnimation);
            }

			// Turns off effects left on by any action, including the callback-free Attack
			// overload.
			var atkEffects = effects.FindAll(x => x.activeSelf && (x.name.Equals("ATTACK") || x.name.Equals("HURT") || x.name.Equals("MISFIRE")));
			if (atkEffects != null)
			{
				foreach (var obj in atkEffects)
				{
					obj.SetActive(false);
				}
			}

			if (isApplyAnimation)
			{
				anim.Play(ActionType.IDLE.ToString());
			}
		}

		IEnumerator CorMissFire()
		{
			var actionEffects = effects.FindAll(x => x.name.Equals("MISFIRE"));
			if (actionEffects != null)
			{
				foreach (var obj in actionEffects)
				{
					obj.SetActive(true);
				}
			}
			
			yield return new WaitForSeconds(misFireTime);

			if (actionEffects != null)
			{
				foreach (var obj in actionEffects)
				{
					obj.SetActive(false);
				}
			}

			// Cleared before the callback so a new action started inside it keeps its own
			// coroutine reference instead of having it wiped afterwards.
			_corAction = null;
            if (_onActionFinished != null)
            {
                var callback = _onActionFinished;
                _onActionFinished = null;
                callback(this);
            }
		}

		IEnumerator CorAttack() {
			var actionEffects = effects.FindAll(x => x.name.Equals("ATTACK"));
			if (actionEffects != null)
			{
				foreach (var obj in actionEffects)
				{
					obj.SetActive(true);
				}
			}
			anim.Play(ActionType.ATTACK.ToString());
			yield return new WaitForSeconds(attackTime);
			// Returns to IDLE here rather than through StopAction, so the callback below fires
			// exactly once.
			anim.Play(ActionType.IDLE.ToString());

			if (actionEffects != null)
			{
				foreach (var obj in actionEffects)
				{
					obj.SetActive(false);
				}
			}

			_corAction = null;
            if (_onActionFinished != null)
            {
                var callback = _onActionFinished;
                _onActionFinished = null;
                callback(this);
            }
		}

		IEnumerator CorHurt() {
			var actionEffects = effects.FindAll(x => x.name.Equals("HURT"));
			if (actionEffects != null)
			{
				foreach(var obj in actionEffects)
				{
					obj.SetActive(true);
				}
			}
			anim.Play(ActionType.HURT.ToString());
			yield return new WaitForSeconds(hurtTime);
			anim.Play(ActionType.IDLE.ToString());

			if (actionEffects != null)
			{
				foreach(var obj in actionEffects)
				{
					obj.SetActive(false);
				}
			}
			_corAction = null;
            if (_onActionFinished != null)
            {
                var callback = _onActionFinished;
                _onActionFinished = null;
                callback(this);
            }
		}		
	}
}
