/*
 * Holds a double probability value alongside a list of phoneme strings.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AI
{
    public class AI_PhonemeData
    {
        public double phonemeProb;
        public List<string> phonemeLst;
    }
}
