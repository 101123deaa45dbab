/*
 * Forwards a choice click to quizgameA.checkcorr with this plate's transform and keyvalue, and
 * reports a timeout when its trigger touches an object named Endpoint.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Phonics {
	public class clickquizbutton : MonoBehaviour
	{
		public GameObject thisgameobj;
		public int keyvalue;
		public quizgameA quizgameA;
		void Start()
		{
	
		}

		public void cliked(Text text)
        {
			quizgameA.checkcorr(text, thisgameobj.transform, keyvalue);
		}
		private void OnTriggerEnter2D(Collider2D other)
		{
			

			if (other.name== "Endpoint")
			{
				quizgameA.timeover();

			}
		}


	}
}
