/*
 * Runs the timed word quiz. OnCreate resets the counters, shuffles the word list and spawns the
 * first quiz; Update then counts a 60-second clock shown as two digit sprites. Each spawned
 * quizgameA gets one target word, taken in shuffled order, plus four other distinct words as
 * choices, and a scroll speed set by the combo level. hitcorrent and hitwong keep combo between 0
 * and 3, and that value indexes the prefab, speed and effect tables used here and by FlowBG,
 * Sejongmove, Fadout and quizgameA. Quiz objects subscribe to gostop and endGame to pause and end
 * play.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics {
	public class ReviewControllerGa : MonoBehaviour
	{
		/// <summary>
		/// The first controller to call Create claims this static field; any later one destroys its
		/// own GameObject.
		/// </summary>
		public static ReviewControllerGa instance = null;
		private float endtime;

		private float currenttime;
		public Text timetext;


		public Image timeA;
		public Image timeB;


		public Sprite[] numbers;

		public Text correcttext;

		private int i;

		private int combo;
		private int combocount;

		public Transform respownpoint;

		public GameObject[] quizprefabs;

		public GameObject miho;
		public GameObject saja;

		private int numberofcorrect;
		public ComboEffecter effecter;

		private float curtimeplay;

		private int questionCounter;
		public System.Action<bool> gostop;
		public System.Action endGame;

		public DataMgr.Review_A_ViewParameter parameter;
		public SceneReviewA sceneReviewA;

		AudioClip audioClip;


		public correctspaker correctspaker;

		public void Create()
		{
			if (instance == null)
				instance = this;  //최초 생성시 자신을 static 변수에 셋팅
			else if (instance != null)
				Destroy(gameObject);//자신이 이미 존재 하는 경우 생성 취소 (Scene 안에 한나만 존재,존재하는 것은 최초로 생성했을 때의 자신)

		}

		/// <summary>
		/// timecounter is reset to 0 here, so the clock stays still until something sets it to 1,
		/// such as gostop(true) or createquizdelayer.
		/// </summary>
		public void OnCreate(List<string> questionWord, DataMgr.Review_A_ViewParameter param) {

			parameter = param;
			App.Inst.cameraMgr.Delete();

			currenttime		= 0;
			questionCounter = 0;
			endtime			= 0;
			combo			= 0;
			numberofcorrect = 0;
			timecounter		= 0;
			questions		= shuffelist(questionWord);
			createQuiz();
		}

		




		/// <summary>
		/// Fisher–Yates shuffle done in place: the list passed in is reordered and the same list is
		/// returned. For example, with n = 4, slot 3 swaps with a random slot from 0 to 3, then
		/// slot 2 with one from 0 to 2, and so on.
		/// </summary>
		public List<string> shuffelist(List<string> suffle) {

            System.Random rnd = new System.Random();

            int n = suffle.Count;
            while (n > 1)
            {
                n--;
                int k = rnd.Next(n + 1);
                string value = suffle[k];
                suffle[k] = suffle[n];
                suffle[n] = value;
            }
			return suffle;
		}

		// Update is called once per frame
		void Update()
		{
			updatetime();
		}

		//시간업데이트
		void updatetime() 
		{
			// timecounter works as a 0/1 multiplier, so the clock stands still whenever
			// gostop(false) has set it to 0.
			currenttime += Time.deltaTime * timecounter;
			// i is the number of whole seconds left. For example, currenttime 12.7 gives i = 48.
			i = 60 - (int)currenttime;
			// Past 60 s endGame fires every frame while anyone is subscribed.
			if (currenttime > 60) {
				endGame?.Invoke();
				return;
			}

			// Shows the tens digit and the ones digit as sprites. With i = 48 these are numbers[4]
			// and numbers[8]; at the very start i = 60, which needs numbers[6].
			timeA.sprite = numbers[i / 10];
			timeB.sprite = numbers[i % 10];

		}


		/// <summary>
		/// Horizontal step per frame for quiz panels, indexed by combo 0 to 3. The values are
		/// negative so panels move left, and Sejongmove also reads them through combospeed.
		/// </summary>
		readonly float[] speed = new float[] { -0.02857f, -0.03333f,-0.04f,-0.05f };

		public float quizgame()
        {
            return 60- currenttime;
        }


		public float combospeed ()
        {
			return speed[combo];
		}
		public int getcombo()
        {
			return this.combo;
		}

		public void createQuiz () {

			// Once the 60 seconds have run out, no new quiz is spawned.
			float lastcolision = 60- currenttime;
			if (lastcolision < 0) {return; }

			// The prefab is picked by combo level, so quizprefabs needs at least four entries.
			GameObject valuesA = Instantiate(quizprefabs[combo],respownpoint.transform.position,Quaternion.identity, respownpoint.transform);
			quizgameA quizgameA = valuesA.GetComponent<quizgameA>();
			valuesA.SetActive(true);
			StartCoroutine(setquestions(quizgameA));

		}
		public void saysomething()
        {
			StartCoroutine(saycorrect());
		}
		

		Vector3 startngpoint = new Vector3(1100,0,0);
		public int timecounter = 1;

		private List<string> questions = new List<string>();
		private List<string> temquestions = new List<string>();



		IEnumerator saycorrect()
		{
			correctspaker.gameObject.transform.localScale = new Vector3(1.5f,1.5f, 1.5f);
			// setquestions has already advanced questionCounter, so index questionCounter - 1 is
			// the current target word.
			audioClip = parameter.FindAudioClip(questions[questionCounter - 1]);
			Debug.Log($"ReviewControllerGa.saycorrect.1  audioClip:  {audioClip}  subWordReses[0]:  {parameter.subWordReses[0].GetQuizWord()}");
			if (audioClip != null)
			{
				sceneReviewA.audioMgr.PlayVoice(audioClip, 1.0f);

				yield return new WaitUntil(()=> sceneReviewA.audioMgr.IsPlayVoice()==false);
				sceneReviewA.audioMgr.StopPlayVoice();
			}
			correctspaker.resume();
			correctspaker.gameObject.transform.localScale = new Vector3(1, 1, 1);

		}

		/// <summary>
		/// The counter wraps to 0 once every shuffled word has been used. The for loop draws random
		/// words until four that differ from the target and from each other have been added, so
		/// questions needs at least five distinct words for it to finish.
		/// </summary>
		IEnumerator setquestions (quizgameA quizgame) {
			if (questions.Count <= questionCounter) {questionCounter = 0;}
			correcttext.text = quizgame.setcorrect(questions[questionCounter]);
			temquestions.Add(questions[questionCounter]);
			questionCounter++;

			for (int i = 0; i<4 ; ) {
				int k =  Random.Range(0, questions.Count);
				string value = questions[k];

				if (!temquestions.Contains(value))  //같은 보기가 없는지 확인한다.
				{
					temquestions.Add(value);
					i++;
				}


			}
			quizgame.setquiz(temquestions);
			temquestions.Clear();

			// The speed is read at spawn time, so a combo change only affects panels spawned
			// later.
			quizgame.speed = speed[combo];

		
			yield return null;
		}

		private int maxscore = 26;

		/// <summary>
		/// Adds 3 to the running count and caps it at maxscore. For example, 24 becomes 27 and is
		/// clamped to 26.
		/// </summary>
		public int scoring() {

			numberofcorrect +=3;
			if (numberofcorrect > maxscore) { numberofcorrect = maxscore; }
			return numberofcorrect;
		}
		public int maxscorereturn()
        {
			return maxscore;
        }

		/// <summary>
		/// Runs the parameterless createQuiz by name after timer seconds.
		/// </summary>
		public void createQuiz (float timer ) {
			Invoke("createQuiz", timer);
		}


        #region HitAction
        /// <summary>
        /// combo is capped at 3 and combocount at 9. The combo effect plays from the second correct
        /// answer in a row onward.
        /// </summary>
        public void hitcorrent()
		{
			temquestions.Clear();
			numberofcorrect++;
			combo++;
			if (combo > 3) { combo = 3; }
			combocount++;
			if (combocount > 9)
			{
				combocount = 9;
			}
			if (combocount >= 2)
			{
				effecter.comboEff(combocount);
			}
			sceneReviewA.audioMgr.PlayVoice(correctclip, 1.0f);
			sejonganimator.SetTrigger("Win");
		}
		/// <summary>
		/// A miss lowers combo by one, stopping at 0, and resets the streak.
		/// </summary>
		public void hitwong()
		{
			temquestions.Clear();
			combo--;
			if (combo < 0) { combo = 0; }
			combocount = 0;

			sceneReviewA.audioMgr.PlayVoice(worngclip, 1.0f);
			sejonganimator.SetTrigger("Loose");
		}

		#endregion

		public int getnumbercorrect() { 
			return numberofcorrect;
		}

		public AudioClip correctclip;
		public AudioClip worngclip;
		public Animator sejonganimator;

	}




}
