using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Phonics.Tests
{
    public class ReviewTests
    {
        // Log in and open unit 1's review row (RV_U01_A, RV_U01_B).
        static string Enter(string row) => Game.LogIn
            + "click SceneLobby/uiLobbyMgr/units/unitItemScrollRect/content/U01/unitItemScrollRect/content/RVCC_U01 OnClick\n"
            + "click SceneLobby/uiLobbyMgr/curriculums/curriculumItemScrollRect/content/" + row + " OnClick\n";

        // Review A needs a player that looks: the cards are shuffled, so the test reads the screen and taps the card
        // that shows (or does not show) the word being played; the player takes its commands one batch at a time.
        [Fact]
        public void ReviewATapsRaiseAndLowerComboMissGradeAndSave()
        {
            using (var game = new Game())
            {
                var Run = game.Run;
                string Tap(bool right)
                {
                    var screen = Run("screen");
                    var word = Regex.Match(screen, "correcttext  \"(\\w+)\"").Groups[1].Value;
                    var card = Regex.Matches(screen, "(\\S+/word)  \"(\\w+)\"").First(m => (m.Groups[2].Value == word) == right).Groups[1].Value;
                    return Run($"click {card} cliked {card}\nwaitfor ReviewControllerGa.saycorrect.1 5\nwait 1.2");
                }
                Run(Enter("RV_U01_A") + "waitfor ReviewControllerGa.saycorrect.1 10\nwait 1.2");
                Assert.Contains("clip: correctclip", Tap(true));
                Assert.Contains("ComboEffecter.comboEff.0  combo: 2", Tap(true));
                Assert.Contains("clip: worngclip", Tap(false));
                Assert.DoesNotContain("comboCount", Run("screen"));
                Assert.DoesNotContain("combo:", Tap(true));
                Assert.Contains("saycorrect.1", Run("waitfor clip: worngclip 40\nwaitfor ReviewControllerGa.saycorrect.1 2"));
                var result = Run("waitfor name: result 30\nscreen");
                Assert.Contains("result/grade  \"...\"", result);
                Assert.DoesNotContain("Exception", result);
                Assert.Contains("LoadSceneAsync  review_b.scene", Run("click SceneReviewA/uiReviewMgr/result OnExitBtnClick\nwait 3\nquit"));
                Assert.Contains("save_code=U01@RVCC_U01@0@RV_U01_A@0@RV_APV", game.ServerLog());
            }
        }

        // Review B: the test reads which card is up and says that word (three hits), then a word of unit 2 (a miss);
        // the grade on the result panel is the one the lobby shows for the saved score.
        [Fact]
        public void ReviewBHitsTheCardsWordMissesAnotherAndSavesItsGrade()
        {
            using (var game = new Game())
            {
                game.Run(Enter("RV_U01_B"));
                foreach (var say in new[] { "", "", "", "wig" })
                {
                    var card = Regex.Match(game.Run("waitfor image_pong 10\nwait 0.5\nscreen"), "<card_(\\w+)>").Groups[1].Value;
                    var output = game.Run($"mic {Game.Root}/tests/data/{(say == "" ? card : say)}.wav\n"
                        + "click SceneReviewB/uiReviewMgr/walkieTalky OnDeactivatedBtnClick\nwaitfor SceneReviewB.PlaySequence.3.2 10\nwait 1");
                    Assert.Contains(say == "" ? "id: review_corr" : "id: review_wrong", output);
                }
                Assert.Contains("result/grade  \"...\"", game.Run("waitfor name: result 60\nscreen"));
                var lobby = game.Run("click SceneReviewB/uiReviewMgr/result OnExitBtnClick\nwaitfor state: SceneState_Lobby 10\nwait 1\n"
                    + "click SceneLobby/uiLobbyMgr/units/unitItemScrollRect/content/U01/unitItemScrollRect/content/RVCC_U01 OnClick\nscreen");
                Assert.Contains("topMenu/starCount  \"9\"", lobby);
                Assert.Contains("content/RV_U01_B/d  \"D\"", lobby);
            }
        }
    }
}
