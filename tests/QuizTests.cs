using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Phonics.Tests
{
    // The two quiz lessons, entered from the lobby and played with drag.
    public class QuizTests
    {
        const string Lobby = Game.LogIn
            + "click SceneLobby/uiLobbyMgr/units/unitItemScrollRect/content/U01/unitItemScrollRect/content/WCC_U01 OnClick\n";
        const string Rows = "click SceneLobby/uiLobbyMgr/curriculums/curriculumItemScrollRect/content/";

        // Taps the picture, drops tile 0 off the word (a wrong drop, whatever its letter), then every tile on the
        // word: the tiles are shuffled, so the wrong ones go back and the right ones fill the gaps. Then NEXT.
        static string Play(string row, string quiz, int tiles, string nextLesson)
        {
            string q = "SceneWordBook/uiMgr/" + quiz + "/progress/";
            return Lobby + Rows + row + " OnClick\nwaitfor clip: ment_Quiz 30\nwait 1.5\nclick " + q + "picture OnPictureClick\n"
                + "drag " + q + "answers0 " + q + "picture\nwait 0.5\n"
                + string.Concat(Enumerable.Range(0, tiles).Select(i => "drag " + q + "answers" + i + " " + q + "question\nwait 2\n"))
                + "wait 6\nscreen\nclick SceneWordBook/uiMgr/next OnNextBtnClick\nwaitfor " + nextLesson + " 10\n";
        }

        static void AssertPlayed(Game game, string output, string quiz, string word, int gaps, string row, string key)
        {
            Assert.Contains("OnPictureClick\nAudioSource.Play  clip: " + word, output);
            Assert.Equal(gaps, Regex.Matches(output, "id: acti_correct").Count);
            foreach (var line in new[] { "Show_Bounce.0  name: result", "Show.1  name: resultMsg", "clip: ment_Great", "Show.1  name: next", "clip: ment_Good" })
                Assert.Contains(line, output);
            Assert.Contains(quiz + "/result/word  \"" + word + "\"", output);
            Assert.Contains("modeInfos0/stars0  (on)", output);
            Assert.Contains("topMenu/starCount  \"1\"", output);
            Assert.DoesNotContain("waitfor failed", output);
            Assert.DoesNotContain("Exception", output);
            // The score and the star are on the server: a new log-in finds them.
            var again = game.Play(Lobby + "screen\n" + Rows + row + " OnClick\nwaitfor GetScoreInfo.0 20\nquit\n");
            Assert.Contains("GetScoreInfo.1  key: " + key, again);
            Assert.Contains("topMenu/starCount  \"1\"", again);
        }

        [Fact]
        public void Quiz1FillsTheMissingLetter()
        {
            using (var game = new Game())
            {
                var output = game.Play(Play("SW_RAT", "quiz1", 3, "Sequence_SubWordQuiz2View.0"));
                AssertPlayed(game, output, "quiz1", "rat", 1, "SW_RAT", "U01@WCC_U01@7@SW_RAT@0@SW_Q1V");
                Assert.True(Regex.Matches(output, "Sequence_SubWordQuiz1View.2").Count >= 2);
            }
        }

        [Fact]
        public void Quiz2FillsBothGaps()
        {
            using (var game = new Game())
            {
                var output = game.Play(Play("SW_SAT", "quiz2", 8, "Sequence_SubWordSubWordView.0"));
                AssertPlayed(game, output, "quiz2", "sat", 2, "SW_SAT", "U01@WCC_U01@8@SW_SAT@0@SW_Q2V");
                Assert.Contains("letter  \"s\"\nSceneWordBook/uiMgr/quiz2/progress/question/letter/letter  \"a\"\n"
                    + "SceneWordBook/uiMgr/quiz2/progress/question/letter/letter  \"t\"", output);
            }
        }
    }
}
