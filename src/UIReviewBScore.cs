/*
 * Shows the score as plain decimal text, for example 120.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    public class UIReviewBScore : UIBase
    {
        public Text score;

        public void SetScore(int score)
        {
            this.score.text = score.ToString();
        }
    }
}
