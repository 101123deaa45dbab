/*
 * Replay button for the target word. A click pauses play via gostop(false), disables its collider
 * and asks the controller to play the word; the controller calls resume after playback, which
 * undoes both.
 */
using UnityEngine;

namespace Phonics {
	public class correctspaker : MonoBehaviour
	{
		public BoxCollider2D box;

		public void Onclick()
        {
			if (ReviewControllerGa.instance.gostop != null)
				ReviewControllerGa.instance.gostop.Invoke(false);
			box.enabled = false;
			ReviewControllerGa.instance.saysomething();
		}

		public void resume()
        {
			if (ReviewControllerGa.instance.gostop != null)
				ReviewControllerGa.instance.gostop.Invoke(true);

			box.enabled = true;
		}
	}
}
