/*
 * One quiz panel. It shows the target word among choices on its plates, moves left by speed each
 * frame, and reports results to ReviewControllerGa. Start subscribes to the controller's gostop
 * and endGame events and begins a fade-in that first plays the word and pauses play. A click goes
 * through checkcorr. A right answer scores, fades the plates and schedules the next quiz. A wrong
 * one shakes the chosen plate, replays the word and re-enables the buttons after 0.56 s. Touching
 * Endpoint or passing x = -55 also counts as a miss.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics {

	public class quizgameA : MonoBehaviour
	{
		private float timechecker;
		public Text[] textmesh;
		public GameObject[] correntplate;
		private Transform targettransform;
		public float wallcollisiontimer = 1;
		private string[] answer;
		private string quiztext;
		public float	speed = 0;
		public GameObject miho;
		public GameObject saja;
		public float speedupside = 0;
		public GameObject[] effects;
		public GameObject effectcorrect;
		/// <summary>
		/// A 0 or 1 factor on the movement in Update; gonstop switches it.
		/// </summary>
		private int movecontrolltrigger;

		Coroutine coroutine;

		
		private void Awake()
		{
			gameObject.SetActive(true);
			timechecker = Time.time;
		}



		public void checkcorr (Text clickedtext, Transform transformtarget, int keyvalue) {

            // The buttons are disabled first, so no second click can register while this answer is
            // being handled.
            setactivityobjz(false);
			if (clickedtext.text == quiztext)
			{
				ReviewControllerGa.instance.hitcorrent();
				Instantiate(miho, transformtarget.position, Quaternion.identity, transformtarget);
				Instantiate(effects[ReviewControllerGa.instance.getcombo()], transformtarget.position, Quaternion.identity, transformtarget);
				speed = 0;
				fadout(keyvalue);				
				Des();
			}
            else
            {
				ReviewControllerGa.instance.hitwong();
				// Wrong answer: the marker is removed after 0.55 s, play is paused, the plate
				// shakes and the word is replayed. The buttons come back 0.56 s later.
				Destroy(Instantiate(saja, transformtarget.position, Quaternion.identity, transformtarget),.55f);
				gonstop(false);
				shaker(keyvalue);
                ReviewControllerGa.instance.saysomething();
                StartCoroutine(activedelay(0.56f));
			}
        }

		IEnumerator activedelay(float k)
        {
			yield return new WaitForSeconds(k);
			setactivityobjz(true);
		}

		/// <summary>
		/// Besides stopping this panel, it sets the controller's timecounter, which also freezes or
		/// resumes the 60-second clock.
		/// </summary>
		public void gonstop(bool k)
        {
			if (k)
			{
				movecontrolltrigger = 1;
				ReviewControllerGa.instance.timecounter = 1;
			}
            else
            {
				movecontrolltrigger = 0;
				ReviewControllerGa.instance.timecounter = 0;
			}
		}
		public void endGame()
        {
			Destroy(gameObject);
		}

		/// <summary>
		/// Time-out: disables every choice, stops the panel, counts a miss, then fades out and
		/// schedules the next quiz like a finished round.
		/// </summary>
		public void timeover()
        {
            foreach (Text a in textmesh)
            {
				a.GetComponent<BoxCollider2D>().enabled = false;
				a.GetComponent<Button>().enabled = false;
            }
			speed = 0;
			ReviewControllerGa.instance.hitwong();
			fadout();
			Des();
		}
		public void celevation(GameObject obj)
        {
			var valueAa = Instantiate(effectcorrect, obj.transform.position, Quaternion.identity, obj.transform);
			valueAa.GetComponent<Canvas>().overrideSorting = true;
		}

		/// <summary>
		/// The plate holding the target word gets the celebration effect and is removed after 0.7
		/// s; the other plates fade and are removed after 0.6 s.
		/// </summary>
		void Des()
        {
            foreach (GameObject a in correntplate)
            {
                if (a.GetComponentInChildren<Text>().text == quiztext)
                {
					celevation(a);
					Destroy(a, 0.7f);

				}
                else
                {
					a.SendMessage("fadout");
					Destroy(a, 0.6f);
                }	
            }
			// The next quiz is invoked at 2.7 s and this panel is destroyed at 2.71 s, so the
			// Invoke fires before the object is gone.
			Invoke("createquizdelayer", 2.7f);
			Destroy(gameObject, 2.71f);
        }

		/// <summary>
		/// Unsubscribes from the events added in Start, so the controller stops calling into a
		/// panel that is no longer active.
		/// </summary>
		private void OnDisable()
		{
			
			ReviewControllerGa.instance.gostop -= gonstop;
			ReviewControllerGa.instance.endGame -= endGame;
		}

		/// <summary>
		/// Spawns the next quiz and restarts the clock in case it was left paused.
		/// </summary>
		private void createquizdelayer()
        {
			ReviewControllerGa.instance.createQuiz();
			ReviewControllerGa.instance.timecounter = 1; 
		}

		public void setactivityobjz(bool setacti)
        {
            foreach (Text a in textmesh)
            {
				a.gameObject.GetComponent<BoxCollider2D>().enabled = setacti;
				a.gameObject.GetComponent<Button>().enabled = setacti;
            }
        }


		void fadout(int k)
		{
			setactivityobjz(false);
			// Stops the fade-in coroutine begun in Start, so it can no longer reset plate colours
			// while they fade.
			StopCoroutine(coroutine);
			coroutine	= null;
			for (int a = 0; a < textmesh.Length; a++)
            {
				if (k != a)
                {
					correntplate[a].SendMessage("fadout");
				}
                else
                {
					correntplate[a].SendMessage("fadoutdelay");
				}	
			}


		}
		void shaker(int k)
		{
			for (int a = 0; a < textmesh.Length; a++)
			{
				if (k == a)
				{
					correntplate[a].SendMessage("shake");
				}
			}
		}
		void fadout()
		{
			StopCoroutine(coroutine);
			coroutine = null;

			for (int a = 0; a < textmesh.Length; a++)
			{
                    correntplate[a].SendMessage("fadout");
			}
		}



		void Start()
		{
			targettransform = transform;
			movecontrolltrigger = 1;
			ReviewControllerGa.instance.gostop += gonstop;
			ReviewControllerGa.instance.endGame += endGame;
			coroutine = StartCoroutine(setstartline());
		}
		/// <summary>
		/// Plays the word and pauses play. While x &gt; 6.8, plate alpha rises by 0.11 every 0.3 s
		/// (0, 0.11, 0.22, …); once the loop ends, the plates are set fully opaque.
		/// </summary>
		IEnumerator setstartline()
		{
			ReviewControllerGa.instance.saysomething();
			ReviewControllerGa.instance.gostop(false);
			float k = 0;

			while (this.transform.position.x > 6.8f)
			{
				foreach (GameObject a in correntplate)
				{
					a.GetComponent<Image>().color = new Color(1,1,1,k);
					a.GetComponentInChildren<Text>().color = new Color(0,0,0,k);
				}
				k += 0.11f;
				yield return new WaitForSeconds(0.3f);
			}

			foreach (GameObject a in correntplate)
			{
				a.GetComponent<Image>().color = new Color(1, 1, 1,1);
				a.GetComponentInChildren<Text>().color = new Color(0, 0, 0, 1);
			}
			yield return null;

		}

		public void readquestion(List<string> questions)
		{
		}
		public void setquiz(List<string> question)
		{
            List<string> values = new List<string>();
            for (int a = 0; a < textmesh.Length; a++)
            {
                values.Add(question[a]);
            }
            // Only the first textmesh.Length entries are copied and shuffled, so the order of the
            // choices on screen does not follow the order they were collected.
            ReviewControllerGa.instance.shuffelist(values);
            for (int a = 0; a < textmesh.Length; a++)
            {
                textmesh[a].text = values[a];
            }
        }

		public string setcorrect(List<string> correct) {
			// Random.Range with ints excludes the upper bound, so any of the correntplate.Length
			// entries can be picked.
			quiztext = correct[Random.Range(0, correntplate.Length)];

			return quiztext;
		}

        /// <summary>
        /// Used by setquestions; sets the given word as the right answer without picking at random.
        /// </summary>
        public string setcorrect(string correct)
        {
            quiztext = correct;

            return quiztext;
        }


        // Update is called once per frame
        void Update()
		{
			// speed is negative from the controller's table, so the panel moves left. Past x = -55
			// it is destroyed, counted as a miss, and a new quiz is spawned after
			// wallcollisiontimer seconds.
			targettransform.position = targettransform.position + ( new Vector3(speed,0,0)*movecontrolltrigger);
			if (targettransform.position.x < -55f) {
				Destroy(gameObject);
				ReviewControllerGa.instance.hitwong();
				ReviewControllerGa.instance.createQuiz(wallcollisiontimer);
			}
		}

		/// <summary>
		/// Logs the current combo speed and the seconds elapsed since Awake.
		/// </summary>
		void Timechecker()
        {
			float fadetime = Time.time - timechecker;
			Debug.Log("blueligh : timechecker  :  speed  :" + ReviewControllerGa.instance.combospeed() + "  time  is "+ fadetime);

		}
	}
}
