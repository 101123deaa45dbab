using System;
using UnityEngine;

namespace Phonics
{
    /// <summary>
    /// Base of the UI panels. A panel shows and hides its root child; its own GameObject stays
    /// active, so its Update and coroutines keep running while it is hidden. Show and Hide with a
    /// callback call it back once the panel is in that state, also when it already was.
    /// </summary>
    public class UIBase : MonoBehaviour
    {
        public GameObject root;
        public Animator animator;

        /// <summary>
        /// True from Show to Hide.
        /// </summary>
        private bool _isShow = false;

        /// <summary>
        /// A created panel starts hidden.
        /// </summary>
        public virtual void Create()
        {
            _isShow = false;
            root.SetActive(false);
        }

        public virtual void Delete()
        {
        }

        public virtual void Show()
        {
            Debug.Log("UIBase.Show.0  name: " + name);
            _isShow = true;
            root.SetActive(true);
        }

        public virtual void Show(Action onFinished)
        {
            Debug.Log("UIBase.Show.1  name: " + name);
            _isShow = true;
            root.SetActive(true);
            onFinished?.Invoke();
        }

        /// <summary>
        /// Shows the panel, then bounces it with the BOUNCE trigger.
        /// </summary>
        public void Show_Bounce(Action onFinished)
        {
            Debug.Log("UIBase.Show_Bounce.0  name: " + name);
            _isShow = true;
            root.SetActive(true);
            animator.SetTrigger("BOUNCE");
            onFinished?.Invoke();
        }

        public virtual void Hide()
        {
            Debug.Log("UIBase.Hide.0  name: " + name);
            _isShow = false;
            root.SetActive(false);
        }

        public void Hide(Action onFinished)
        {
            Debug.Log("UIBase.Hide.1  name: " + name);
            _isShow = false;
            root.SetActive(false);
            onFinished?.Invoke();
        }

        public bool IsShow()
        {
            return _isShow;
        }
    }
}
