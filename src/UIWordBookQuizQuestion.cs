/*
 * Builds the quiz question as a row of child objects that are either letters or question marks.
 * _questions mirrors the child order, so a list index and a sibling index name the same slot, and
 * each add or replace keeps the two in step. GetQuestionMarks reports which slots still hold a
 * question mark, and ReplaceQuestionMarkToLetter fills one slot in place. ClearQuestion destroys
 * every slot.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Phonics {
  public class UIWordBookQuizQuestion : MonoBehaviour {
    public Object questionMarkPrefab;
    public Object letterPrefab;

    /// <summary>
    /// Holds both component types; each entry's list index matches its sibling index under this
    /// transform.
    /// </summary>
    private List<MonoBehaviour> _questions = new List<MonoBehaviour>();

    public bool HasQuestionMark() {
      foreach (MonoBehaviour question in _questions) {
        if (question is UIWordBookQuizQuestionQMark) {
          return true;
        }
      }
      return false;
    }
    public class QuestionMarkInfo {
      public int index;
      public UIWordBookQuizQuestionQMark questionMark;
    }
    /// <summary>
    /// The indexes count every slot, letters included, so they can be passed straight to
    /// ReplaceQuestionMarkToLetter.
    /// </summary>
    public List<QuestionMarkInfo> GetQuestionMarks() {
      List<QuestionMarkInfo> questionMarks = new List<QuestionMarkInfo>();
      for (int index = 0; index < _questions.Count; ++index) {
        UIWordBookQuizQuestionQMark questionMark = _questions[index] as UIWordBookQuizQuestionQMark;
        if (questionMark != null) {
          questionMarks.Add(new QuestionMarkInfo { index = index, questionMark = questionMark });
        }
      }
      return questionMarks;
    }

    public void AddQuestionMark() {
      UIWordBookQuizQuestionQMark questionMark = (Instantiate(questionMarkPrefab) as GameObject).GetComponent<UIWordBookQuizQuestionQMark>();
      questionMark.gameObject.name = "?";
      questionMark.transform.SetParent(base.transform, false);
      questionMark.transform.SetSiblingIndex(_questions.Count);
      _questions.Add(questionMark);
    }

    public void AddLetter(string letter, int index = -1) {
      UIWordBookQuizQuestionLetter questionLetter = (Instantiate(letterPrefab) as GameObject).GetComponent<UIWordBookQuizQuestionLetter>();
      questionLetter.gameObject.name = "letter";
      questionLetter.transform.SetParent(base.transform, false);
      // With -1 the letter goes to the end. Otherwise it is inserted before the item at that slot,
      // in both the hierarchy and the list.
      questionLetter.transform.SetSiblingIndex(index == -1 ? _questions.Count : index);
      questionLetter.SetLetter(letter);
      if (index == -1) {
        _questions.Add(questionLetter);
      } else {
        _questions.Insert(index, questionLetter);
      }
    }

    public void ReplaceQuestionMarkToLetter(int index, string letter) {
      // Out-of-range indexes and slots that already hold a letter are ignored. E.g. slots "c",
      // "?", "t" with index 1 and letter "a" become "c", "a", "t".
      if (0 <= index && index < _questions.Count) {
        MonoBehaviour question = _questions[index];
        if (question is UIWordBookQuizQuestionQMark) {
          _questions.RemoveAt(index);
          // Destroyed immediately so the old mark is gone from the hierarchy before the new letter
          // takes its sibling index.
          DestroyImmediate(question.gameObject);
          AddLetter(letter, index);
        }
      }
    }

    public void ClearQuestion() {
      foreach (MonoBehaviour question in _questions) {
        DestroyImmediate(question.gameObject);
      }
      _questions.Clear();
    }
  }
}
