/*
 * Holds three float scores that default to zero and two float lists that start null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AI
{
    public class AI_ScoreInfo
    {
        public float total_score = 0;
        public float accuracy_score = 0;
        public float fluency_score = 0;

        public List<float> ref_probs;
        public List<float> phoneme_probs;
    }
}
