using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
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
        public void ReviewATapsRaiseAndLowerComboMissAndGrade()
        {
            using (var game = new Game())
            {
                var player = Process.Start(new ProcessStartInfo("dotnet", $"\"{Game.Root}/stubs/Player/bin/Debug/net10.0/Player.dll\" --data \"{game.dataPath}\"")
                { RedirectStandardInput = true, RedirectStandardOutput = true });
                string Run(string commands)
                {
                    player.StandardInput.WriteLine(commands + "\nwait 0");
                    var output = new StringBuilder();
                    for (string line; (line = player.StandardOutput.ReadLine()) != null && line != "> wait 0";) output.AppendLine(line);
                    return output.ToString();
                }
                string Tap(bool right)
                {
                    var screen = Run("screen");
                    var word = Regex.Match(screen, "correcttext  \"(\\w+)\"").Groups[1].Value;
                    var card = Regex.Matches(screen, "(\\S+/word)  \"(\\w+)\"").First(m => (m.Groups[2].Value == word) == right).Groups[1].Value;
                    return Run($"click {card} cliked {card}\nwaitfor ReviewControllerGa.setquestions.1 5\nwait 1.2");
                }
                Run(Enter("RV_U01_A") + "waitfor ReviewControllerGa.setquestions.1 10\nwait 1.2");
                Assert.Contains("clip: correctclip", Tap(true));
                Assert.Contains("ComboEffecter.comboEff.0  combo: 2", Tap(true));
                Assert.Contains("clip: worngclip", Tap(false));
                Assert.DoesNotContain("combo:", Tap(true));
                Assert.Contains("setquestions.1", Run("waitfor clip: worngclip 40\nwaitfor ReviewControllerGa.setquestions.1 2"));
                Assert.Contains("result/grade  \"B\"", Run("waitfor name: result 30\nscreen"));
                Assert.Contains("LoadSceneAsync  review_b.scene", Run("click SceneReviewA/uiReviewMgr/result OnExitBtnClick\nwait 3\nquit"));
            }
        }

        [Fact]
        public void ReviewBMissesOnSilenceHitsByVoiceSavesStarsAndResult()
        {
            using (var game = new Game())
            {
                var output = game.Play(Enter("RV_U01_B") + "waitfor image_pong 10\nwait 1\nmic silence\n"
                    + "click SceneReviewB/uiReviewMgr/walkieTalky OnDeactivatedBtnClick\nwaitfor SceneReviewB.PlaySequence.3.2 10\nwait 1\nmic " + Path.Combine(Game.Root, "tests/data/cat.wav")
                    + "\nclick SceneReviewB/uiReviewMgr/walkieTalky OnDeactivatedBtnClick\nwaitfor SceneReviewB.PlaySequence.3.2 10\nwait 2\nscreen\n"
                    + "waitfor name: result 60\nscreen\nclick SceneReviewB/uiReviewMgr/result OnExitBtnClick\nwaitfor state: SceneState_Lobby 10\nwait 1\nscreen\n");
                Assert.Contains("resTxt: cat", output);
                Assert.Contains("id: review_corr", output);
                Assert.Contains("t_bestVLog.score: 86.66", output);
                Assert.Contains("id: review_wrong", output);
                Assert.Contains("uiReviewMgr/score/score  \"3\"", output);
                Assert.Contains("id: damage", output);
                Assert.Contains("result/grade  \"...\"", output);
                Assert.Contains("topMenu/starCount  \"3\"", output);
            }
        }
    }
}
