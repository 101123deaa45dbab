/*
 * Adds extension methods to Transform and RectTransform: a cast helper, and two ways to set
 * position, rotation and scale in one call.
 */
using UnityEngine;

namespace Phonics
{
    /// <summary>
    /// Transform의 확장 함수들을 모음.
    /// </summary>
    public static class TransformExtentions
    {
        public static RectTransform GetRectTransform(this Transform transform)
        {
            // Returns null when the transform is not a RectTransform.
            return transform as RectTransform;
        }

        public static void Reset(this RectTransform transform)
        {
            // anchoredPosition3D also zeroes z, which the overload below leaves unchanged.
            transform.anchoredPosition3D = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            transform.localScale = Vector3.one;
        }

        public static void Reset(this RectTransform transform, Vector2 anchoredPos, Quaternion localRot, Vector3 localScale)
        {
            // Only the 2D anchored position is set; the z position is kept.
            transform.anchoredPosition = anchoredPos;
            transform.localRotation = localRot;
            transform.localScale = localScale;
        }
    }
}
