/*
 * A draggable answer tile that reports touch and drag phases through onClick and moves back to its
 * home position afterward. Init must run first: it records the home anchored position and looks up
 * the canvas named "SceneCanvas", which OnDrag and Update use. While dragging is enabled, the tile
 * follows the pointer. GoBack either snaps the tile home or sets _isBack so Update eases it there.
 * Every pointer handler does nothing while _isBack is set or while dragging is disabled.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Phonics {
  public class UIWordBookQuizAnswer : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler {
    public enum Click {
      TOUCH_BEGAN,
      TOUCH_ENDED,
      DRAG_START,
      DRAG_FINISH,
    }

    public Toggle toggleBtn;
    public Text answerLetter;

    /// <summary>
    /// False by default, so the tile ignores input until EnableDragging(true) is called.
    /// </summary>
    private bool _draggingEnabled;
    
    public float backSpeed = 1f;
    private float offset = 1f;
    /// <summary>
    /// True while Update is easing the tile home; it blocks all pointer handlers until the return
    /// finishes.
    /// </summary>
    private bool _isBack = false;
    private Canvas curCanvas = null;

    private Vector2 _touchedBeganPos = Vector2.zero;
    private Vector2 _initPos = Vector2.zero;
    private string _answerLetter = string.Empty;
    private int _answerIndex = -1;

    public Action<Click, UIWordBookQuizAnswer> onClick { get; set; }

    public void Init() {
      _initPos = GetRectTransform().anchoredPosition;
      curCanvas = GameObject.Find("SceneCanvas").GetComponent<Canvas>();
    }
    

    public RectTransform GetRectTransform() {
      return base.transform as RectTransform;
    }

    public string GetAnswerLetter() {
      return _answerLetter;
    }

    public int GetAnswerIndex() {
      return _answerIndex;
    }

    /// <summary>
    /// answerIndex defaults to -1 when the caller gives no index.
    /// </summary>
    public void SetAnswerInfo(string answerLetter, int answerIndex = -1) {
      _answerLetter = answerLetter;
      _answerIndex = answerIndex;
      this.answerLetter.text = answerLetter;
    }

    public void EnableDragging(bool enable) {
      _draggingEnabled = enable;
    }

    public void GoBack(bool isImmediately) {
      // An immediate return also clears _isBack, stopping any easing already in progress.
      if (isImmediately) {
        _isBack = false;
        GetRectTransform().anchoredPosition = _initPos;
      } else {
        _isBack = true;
      }
    }

    public void OnPointerDown(PointerEventData eventData) {
      if (_isBack)
        return;

      if (_draggingEnabled) {
        toggleBtn.isOn = true;
        // Moves the tile to the end of its siblings so it draws above the other answers while
        // held.
        base.transform.SetAsLastSibling();
        onClick?.Invoke(Click.TOUCH_BEGAN, this);
        _touchedBeganPos = eventData.position;
      }
    }

    public void OnPointerUp(PointerEventData eventData) {
      if (_isBack)
        return;

      if (_draggingEnabled) {
        toggleBtn.isOn = false;
        onClick?.Invoke(Click.TOUCH_ENDED, this);
      }
    }

    public void OnBeginDrag(PointerEventData eventData) {
      if (_isBack)
        return;

      if (_draggingEnabled) {
        onClick?.Invoke(Click.DRAG_START, this);
      }
    }

    public void OnDrag(PointerEventData eventData) {
      if (_isBack)
        return;

      if (_draggingEnabled) {
        curCanvas.renderMode = RenderMode.ScreenSpaceCamera;
        RectTransform go = GetRectTransform();
        curCanvas.renderMode = RenderMode.ScreenSpaceOverlay;

        // Sets the world position to the pointer position in screen pixels, which lines up with
        // the pointer on a screen-space overlay canvas.
        go.position = Input.mousePosition;
      }
    }

    public void OnEndDrag(PointerEventData eventData) {
      if (_isBack)
        return;

      if (_draggingEnabled) {
        onClick?.Invoke(Click.DRAG_FINISH, this);
      }
    }

    private void Update() {
      if (_isBack) {
        curCanvas.renderMode = RenderMode.ScreenSpaceCamera;
        RectTransform go = GetRectTransform();
        curCanvas.renderMode = RenderMode.ScreenSpaceOverlay;

        // Moves a fraction deltaTime * backSpeed of the remaining distance each frame. At
        // backSpeed 1 and 60 frames per second that is about 1.7 percent per frame, so the
        // approach slows as the tile nears home.
        go.anchoredPosition = Vector2.Lerp(go.anchoredPosition, _initPos, Time.deltaTime * backSpeed);

        // Snaps exactly home once within 1 unit, since the lerp alone would never reach the
        // target.
        if ((go.anchoredPosition - _initPos).magnitude < 1f) {
          go.anchoredPosition = _initPos;
          _isBack = false;
        }
      }
    }
  }
}
