using System;
using System.Collections;
using Recognissimo;
using UnityEngine;

namespace Phonics
{
    /// <summary>
    /// Speech recognition of a recorded clip (App.speechRecognizeMgr) through Recognissimo. The
    /// words of the game's word dictionary (the course's words) are the recognizer's vocabulary.
    /// </summary>
    public class CstmSpeechRecognizer : MonoBehaviour
    {
        private SpeechRecognizer _recognizer;

        public void Create()
        {
            Debug.Log("CstmSpeechRecognizer.Create.0");

            _recognizer = new SpeechRecognizer();
            _recognizer.vocabulary.AddRange(App.Inst.dataMgr.wordDic.Keys);

            Debug.Log("CstmSpeechRecognizer.Create.1  vocabulary: " + string.Join(" ", _recognizer.vocabulary));
        }

        public void Delete()
        {
            Debug.Log("CstmSpeechRecognizer.Delete.0");

            _recognizer = null;
        }

        /// <summary>
        /// Recognizes the speech in audioClip and answers the text through onResult, once, in a
        /// later frame ("" when nothing was heard or recognition failed).
        /// </summary>
        public void StartProcessing(AudioClip audioClip, Action<string> onResult)
        {
            Debug.Log("CstmSpeechRecognizer.StartProcessing.0  audioClip: " + audioClip);

            var samples = new float[audioClip.samples * audioClip.channels];
            audioClip.GetData(samples, 0);

            string resTxt;
            try
            {
                resTxt = _recognizer.Recognize(samples, audioClip.channels, audioClip.frequency);
            }
            catch (Exception e)
            {
                Debug.Log("CstmSpeechRecognizer.StartProcessing.1  recognition failed: " + e.Message);
                resTxt = "";
            }

            Debug.Log("CstmSpeechRecognizer.StartProcessing.2  resTxt: " + resTxt);
            StartCoroutine(AnswerResult(resTxt, onResult));
        }

        private IEnumerator AnswerResult(string resTxt, Action<string> onResult)
        {
            yield return null;

            Debug.Log("CstmSpeechRecognizer.AnswerResult.0  resTxt: " + resTxt);
            onResult(resTxt);
        }
    }
}
