/*
 * Background panel with no behavior of its own beyond UIBase.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    public class UIReviewBBG : UIBase
    {
    }
}
