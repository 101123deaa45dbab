/*
 * Sets the top and bottom cover objects' RectTransform sizeDelta to one shared shape, so both
 * bands always match, and logs the shape it was given.
 */
using UnityEngine;

namespace Phonics
{
    /// <summary>
    /// UICover.
    /// </summary>
    public class UICover : UIBase
    {
        public GameObject top;
        public GameObject bottom;

        public void FitWide(Vector2 coverShape)
        {
            Debug.Log("UICover.FitWide.0  coverShape: " + coverShape);
            top.transform.GetComponent<RectTransform>().sizeDelta = coverShape;
            bottom.transform.GetComponent<RectTransform>().sizeDelta = coverShape;

        }
        

    }
}
