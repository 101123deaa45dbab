/*
 * Serializable record of one spoken attempt: the original and a similar sentence, transcript
 * entries, accent, accuracy, recognition-confidence and total scores, and the recorded file name
 * and clip.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AI
{
    [Serializable]
    public class VoiceLog
    {
        public string orgnSntnc = ""; // original sentence
        public string similarSntnc = ""; // simillar sentence
        public List<AI_Transcript> listValueData = new List<AI_Transcript>();
        public float accent;
        public float accuracy;
        public float rcgtnConfidence;
        public float totalScore; 
        public string recordFname = ""; // record file Name
        public AudioClip audioClip;
    }
}
