using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics {
	public class Fadout : MonoBehaviour
	{

		public Text text;

		Color color = new Color(1, 1, 1, 1);

		private Image image;

		private float shakespeed;
		private float shakeamount;

		//when shake is used as a coroutine, requires a time in seconds to run
		private float _time = .2f;

		//distance of shake
		[Range(0, 2)]
		private float _distance = .1f;

		//original position for the TARGET
		Vector3 _startPos;

		//timer used for shake
		float _timer;

		//random position to run to
		Vector3 _randomPos;
		//delay between shakes, if desired
		float _delayBetweenShakes;

		/// <summary>
		/// Four entries, one per combo level 0..3 as returned by getcombo.
		/// </summary>
		private  float[] fademodity = new float[] {1f,1.33f,1.66f,2f };

		private Animator animator;
		// Use this for initialization
		void Start()
		{
			image = GetComponent<Image>();
			animator = GetComponent<Animator>();
			
		}
	
		public void shake()
        {
			StartCoroutine(Shake());
		}

		//coroutine used to shake TARGET
		IEnumerator Shake()
		{
			//record original position
			_startPos = transform.position;

			//reset timer variable
			_timer = 0;

			//below in while loops, _time is the duration for the shake to run

			//while duration isn't met
			while (_timer < _time)
			{
				//increment the timer
				_timer += Time.deltaTime;

				//pick a random position
				_randomPos = _startPos + Random.insideUnitSphere * _distance;

				//move our TARGET to the new position
				transform.position = _randomPos;

				//if there is a delay between shakes
				if (_delayBetweenShakes > 0)
				{
					//tell the coroutine to wait this long in seconds, then continue the while loop
					yield return new WaitForSeconds(_delayBetweenShakes);
				}
				//else, there's no delay between shakes
				else
				{
					//return a null, causing yield to not exit the loop
					yield return null;
				}
			}

			//return our TARGET to its original position
			transform.position = _startPos;
		}
		/// <summary>
		/// Oscillates around the local start for about 0.4 s in 0.1 s steps, then writes the start
		/// back as the local position.
		/// </summary>
		IEnumerator shaker()
        {
			Vector3 startpos;
			startpos.x = this.transform.localPosition.x;
			startpos.y = this.transform.localPosition.y;
			startpos.z = 0;
			shakespeed = 1;
			shakeamount = 1;
			float timer = .4f;


			//while duration isn't met
			while (true)
			{
				this.gameObject.transform.localPosition = new Vector3(
				startpos.x + Mathf.Sin(Time.time * shakespeed) * shakeamount,
				startpos.y + Mathf.Sin(Time.time * shakespeed) * shakeamount,
				0);
				timer -= .1f;

				if (timer < 0) {break; }

				//yield return a delay
				yield return new WaitForSeconds(.1f);
            }
			this.gameObject.transform.localPosition = startpos;
			yield return null;
		}



		public void fadout()
		{
			// The animator trigger and the fade coroutine run together; Start must already have
			// cached animator and image.
			animator.SetTrigger("Breaker");
			StartCoroutine(fadeout());

		}

		public void fadoutdelay()
		{
			// Used for the tapped correct card: it stays visible one second instead of fading.
			Destroy(this.gameObject, 1);

		}
		IEnumerator fadeout()
		{
			yield return null;
			

			// Starts from the text alpha, so image and text fade together even though the loop
			// tests the image alpha.
			float k = text.color.a;
			while (image.color.a >= 0)
			{

				// Combo (0..3) indexes fademodity, so higher combos fade and slide faster: at
				// combo 3 alpha drops 0.06 and x moves 10 units per step.
				k -= (0.03f * fademodity[ReviewControllerGa.instance.getcombo()]);
				text.color = new Color(0, 0, 0, k);
				image.color = new Color(1, 1, 1, k);
				transform.localPosition -= new Vector3(5F *fademodity[ReviewControllerGa.instance.getcombo()], 0, 0);

				if (k < 0) { break; }
				yield return new WaitForSeconds(.01f);
			}

		}
	}
}
