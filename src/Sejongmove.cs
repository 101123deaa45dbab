/*
 * Moves the object vertically each frame by combospeed over scrollspeed, times direction k. k
 * flips once the object is beyond capofmove from zero and still moving away.
 */
using UnityEngine;

namespace Phonics {
	public class Sejongmove : MonoBehaviour
	{
		public float scrollspeed = 1.5f;
		int k = 1;
		public float capofmove = 2.0f;
		// Update is called once per frame
		void Update () {
			
			
			transform.position = transform.position + new Vector3(0, ReviewControllerGa.instance.combospeed()/scrollspeed * k, 0);
			if (capofmove < Mathf.Abs(transform.position.y) && ReviewControllerGa.instance.combospeed()/scrollspeed * k * transform.position.y > 0) { k *= -1; }
		}
	}
}
