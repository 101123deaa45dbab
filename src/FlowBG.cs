/*
 * Scrolls every background image left each frame by a step indexed by the current combo (0.125 at
 * combo 0 up to 0.25 at combo 3). Once an image's x falls below -xflopta, it jumps right by
 * xfloptb, so the images cycle.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Phonics {
	public class FlowBG : MonoBehaviour
	{
		public float scrollspeed = 1.5f;
		public Image[] bg;
		public float xflopta;
		public float xfloptb;
		private float[] speedmodify = new float[] { 0.125f, 0.1666f, 0.2082f, 0.25f };


        // Update is called once per frame
        void Update()
		{
			foreach (Image a in bg)
			{
				a.transform.position = a.transform.position + (new Vector3(-speedmodify [ReviewControllerGa.instance.getcombo()], 0,0));
				if (a.transform.position.x < -xflopta) {
					a.transform.position = a.transform.position + (new Vector3(xfloptb,0,0));
				}
			}
		}
	}
}
