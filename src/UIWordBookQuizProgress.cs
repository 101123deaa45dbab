/*
 * Sets up a quiz round's picture and answer tiles: Create calls Init on every answer so each
 * records its home position, and Delete clears the question row and deletes the picture.
 */
using System.Collections.Generic;

namespace Phonics {
  public class UIWordBookQuizProgress : UIBase {
    public UIWordBookQuizPicture picture;
    public UIWordBookQuizQuestion question;
    public UIWordBookQuizTranslation translation;
    public List<UIWordBookQuizAnswer> answers;

    public override void Create() {
      picture.Create();

      foreach (UIWordBookQuizAnswer answer in answers) {
        answer.Init();
      }
    }

    public override void Delete() {
      question.ClearQuestion();
      picture.Delete();
    }
  }
}
