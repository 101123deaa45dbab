// Stand-in for smaller parts of Unity that the game names: inspector attributes, AnimationCurve, Display,
// 2D colliders, ParticleSystem, UnityEngine.Events, UnityEngine.Assertions, UnityEngine.Android (a
// desktop player holds every permission) and the UnityEngine.EventSystems pointer interfaces.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public sealed class RangeAttribute : Attribute
    {
        public readonly float min;
        public readonly float max;

        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
    }

    // Evaluates straight lines between its keys (no tangents); before the first key and after the
    // last the curve holds the end values; an empty curve is 0.
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] Keyframe[] m_Keys;

        public float Evaluate(float time)
        {
            if (m_Keys == null || m_Keys.Length == 0) return 0f;
            if (time <= m_Keys[0].time) return m_Keys[0].value;
            var last = m_Keys[m_Keys.Length - 1];
            if (time >= last.time) return last.value;
            for (int i = 1; i < m_Keys.Length; i++)
            {
                var a = m_Keys[i - 1];
                var b = m_Keys[i];
                if (time <= b.time)
                {
                    float span = b.time - a.time;
                    if (span <= 0f) return b.value;
                    return a.value + (b.value - a.value) * (time - a.time) / span;
                }
            }
            return last.value;
        }
    }

    // The one display, as large as the player's Screen.
    public class Display
    {
        public static Display main { get; } = new Display();

        public int systemWidth => Screen.width;
        public int systemHeight => Screen.height;
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D { }

    // The game only places celebration particles (Instantiate); nothing is drawn.
    public sealed class ParticleSystem : Component { }
}

namespace UnityEngine.Events
{
    public abstract class UnityEventBase { }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void Invoke()
        {
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void Invoke(T0 arg0)
        {
        }
    }
}

namespace UnityEngine.Assertions
{
    // DataMgr names the namespace in a `using` line and calls none of it.
    public static class Assert { }
}

namespace UnityEngine.Android
{
    // A desktop player asks no one: every permission is held.
    public struct Permission
    {
        public const string ExternalStorageWrite = "android.permission.WRITE_EXTERNAL_STORAGE";

        public static bool HasUserAuthorizedPermission(string permission) => true;
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    // Filled by the player for a tap or a drag (screen position).
    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 position { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class EventSystem : MonoBehaviour
    {
    }

    // Named by the game only in `using static`.
    public class EventTrigger : MonoBehaviour { }
}
