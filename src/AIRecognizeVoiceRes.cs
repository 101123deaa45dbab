/*
 * Carries the reply of a voice-recognition call as an APIRes, with the same fields as
 * AIRecognizeVoiceQuizRes. Every list and the score start as empty objects, so unset values read
 * as empty rather than null.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Phonics
{
    public class AIRecognizeVoiceRes : APIRes
    {
        public double time = 0;
        public double rtf = 0;
        
        public string word = string.Empty;
        public string key = string.Empty;
        public AI.AI_ScoreInfo score = new AI.AI_ScoreInfo();
        public List<List<string>> phoneme_seqs = new List<List<string>>();
        public List<string> ref_seq = new List<string>();
        public List<AI.AI_Transcript> transcripts = new List<AI.AI_Transcript>();
    }
}
