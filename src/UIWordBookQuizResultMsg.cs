/*
 * Shows a result message whose image blinks between two sprites every 0.2 seconds while shown. One
 * enumerator is made in Awake and reused, so a later Show resumes the loop where Hide stopped it
 * rather than restarting it.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics {
  public class UIWordBookQuizResultMsg : UIBase {
    public Sprite nomal;
    public Sprite idle;
    public Image targetImg;

    /// <summary>
    /// Cached so the loop does not allocate a new wait on each step.
    /// </summary>
    private WaitForSeconds _wait = new WaitForSeconds(0.2f);
    private IEnumerator _co;

    private void Awake() {
      _co = twinkle();
    }

    public override void Show(Action onFinished) {
      targetImg.sprite = nomal;

      if (_co != null) {
        StartCoroutine(_co);
      }

      base.Show(onFinished);
    }

    public override void Hide() {
      if (_co != null) {
        StopCoroutine(_co);
      }

      base.Hide();
    }

    private IEnumerator twinkle() {
      while (true) {
        targetImg.sprite = idle;
        yield return _wait;
        targetImg.sprite = nomal;
        yield return _wait;
      }
    }
  }
}
