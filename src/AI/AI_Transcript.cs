/*
 * Pairs a double confidence with a transcript string that starts empty, not null.
 */
using UnityEngine;

namespace AI
{
    public class AI_Transcript
    {
        public double confidence;
        public string transcript = string.Empty;
    }
}
