/*
 * Holds parallel lists of word and translation views; Create sets up words then translations, and
 * Delete removes them in reverse order.
 */
using System.Collections.Generic;

namespace Phonics {
  public class UIWordBookStaffPlayMainWordPlay : UIBase {
    public List<UIWordBookStaffPlayMainWordWord> words;
    public List<UIWordBookStaffPlayMainWordTranslation> translations;

    public override void Create() {
      base.Create();

      foreach (UIWordBookStaffPlayMainWordWord word in words) {
        word.Create();
      }

      foreach (UIWordBookStaffPlayMainWordTranslation translation in translations) {
        translation.Create();
      }
    }
    
    public override void Delete() {
      foreach (UIWordBookStaffPlayMainWordTranslation translation in translations) {
        translation.Delete();
      }

      foreach (UIWordBookStaffPlayMainWordWord word in words) {
        word.Delete();
      }

      base.Delete();
    }

    /// <summary>
    /// Returns the larger of the two counts, e.g. 3 words and 5 translations give 5, so a loop up
    /// to it visits every item of both lists.
    /// </summary>
    public int GetMaxCountOfWordAndTranslation() {
      return words.Count < translations.Count ? translations.Count : words.Count;
    }

    /// <summary>
    /// Either output is null when the index is out of range for its list; with 3 words and 5
    /// translations, index 4 yields only a translation.
    /// </summary>
    public void GetWordAndTranslation(int index, out UIWordBookStaffPlayMainWordWord word, out UIWordBookStaffPlayMainWordTranslation tranlation) {
      word = null;
      tranlation = null;

      if (0 <= index && index < words.Count) {
        word = words[index];
      }
      if (0 <= index && index < translations.Count) {
        tranlation = translations[index];
      }
    }
  }
}
