/*
 * Groups the quiz's progress, result and result-message views, creating them in that order and
 * deleting them in reverse.
 */
using UnityEngine;

namespace Phonics {
  public class UIWordBookQuiz : UIBase {
    public UIWordBookQuizProgress progress;
    public UIWordBookQuizResult result;
    public UIWordBookQuizResultMsg resultMsg;

    public override void Create() {
      progress.Create();
      result.Create();
      resultMsg.Create();
    }

    public override void Delete() {
      resultMsg.Delete();
      result.Delete();
      progress.Delete();
    }
  }
}
