/*
 * Reports the question mark's world-space rectangle as the bottom-left (corner 0) and top-right
 * (corner 2) corners from GetWorldCorners.
 */
using UnityEngine;

namespace Phonics {
  public class UIWordBookQuizQuestionQMark : MonoBehaviour {
    public void GetWorldRegion(out Vector3 min, out Vector3 max) {
      RectTransform go = base.transform as RectTransform;
      Vector3[] worldCorners = new Vector3 [4];
      go.GetWorldCorners(worldCorners);
      min = worldCorners[0];
      max = worldCorners[2];
    }
  }
}
