using System;
using UnityEngine;

namespace Phonics
{
    /// <summary>
    /// Speech recognition of a recorded clip (App.speechRecognizeMgr). The recognition itself is
    /// not written yet.
    /// </summary>
    public class CstmSpeechRecognizer : MonoBehaviour
    {
        public void Create()
        {
            Debug.Log("CstmSpeechRecognizer.Create.0");
        }

        public void Delete()
        {
            Debug.Log("CstmSpeechRecognizer.Delete.0");
        }

        /// <summary>
        /// Recognizes the speech in audioClip and answers the text through onResult.
        /// </summary>
        public void StartProcessing(AudioClip audioClip, Action<string> onResult)
        {
            Debug.Log("CstmSpeechRecognizer.StartProcessing.0  audioClip: " + audioClip);
            throw new NotImplementedException("CstmSpeechRecognizer.StartProcessing");
        }
    }
}
