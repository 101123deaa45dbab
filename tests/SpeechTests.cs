using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace Phonics.Tests
{
    // The speaking lessons (MW_SRV, SW_SRV, BK_SRV), entered from the lobby: the microphone hears a WAV (or silence),
    // pocketsphinx answers the words, AI.SpeechRecognitionAnalysis scores them; grade, ment, stars and the saved score.
    public class SpeechTests
    {
        const string Lobby = Game.LogIn;

        // Logs in, opens the unit item and the row; waits for the lesson's entry ment.
        static string Enter(string item, string row, string view) => Lobby
            + $"click SceneLobby/uiLobbyMgr/units/unitItemScrollRect/content/U01/unitItemScrollRect/content/{item} OnClick\n"
            + $"click SceneLobby/uiLobbyMgr/curriculums/curriculumItemScrollRect/content/{row} OnClick\nwaitfor clip: ment_{view}_srv_enter 20\n";

        // Hears the example, records what the microphone hears, runs until the star ment `until`.
        static string Take(string mic, string until) => "click SceneWordBook/uiMgr/playSound OnPlaySoundBtnClick\nwaitfor Show.0  name: recordSound 40\n"
            + $"mic {mic}\nclick SceneWordBook/uiMgr/recordSound OnRecordSoundBtnClick\nwaitfor clip: {until} 60\nwait 2\n";

        // Plays one spoken take, then enters the lesson again: its score and the stars come back from the server.
        static string SpokenAndSaved(Game game, string item, string row, string view, string wav, string key)
        {
            var output = game.Play(Enter(item, row, view) + Take(Path.Combine(Game.Root, "tests/data", wav), "ment_Good") + "quit\n");
            Assert.Contains("AudioController.Play  id: star_rate", output);
            Assert.Contains("StaffRecordView.12.1  reqIsSuccess: True", output);
            Assert.DoesNotContain("Exception", output);
            var again = game.Play(Enter(item, row, view) + "screen\nquit\n");
            Assert.Contains("GetScoreInfo.1  key: " + key, again);
            Assert.Contains("topMenu/starCount  \"5\"", again);
            return output;
        }

        [Fact]
        public void MainWordSpokenWordsScoredGradedStarredSaved()
        {
            using (var game = new Game())
            {
                var o = SpokenAndSaved(game, "WCC_U01", "MW_CAT#3", "mw", "cat_bat_hat_mat.wav", "U01@WCC_U01@2@MW_CAT@0@MW_SRV");
                Assert.Contains("AnswerResult.0  resTxt: cat a bat hat a mat\n", o);
                Assert.Contains("score: 100  recordWord: cat bat hat mat", o);
                Assert.Contains("clip: ment_Excellent", o);
            }
        }

        [Fact]
        public void SubWordSpokenWordSavedAsWavScoredGradedStarredSaved()
        {
            using (var game = new Game())
            {
                var o = SpokenAndSaved(game, "WCC_U01", "SW_MAT", "sw", "mat.wav", "U01@WCC_U01@6@SW_MAT@0@SW_SRV");
                var wav = Directory.GetFiles(game.dataPath, "kid01_*.wav");
                Assert.Single(wav);
                Assert.Contains("SaveWav.SaveToFile.0  filepath: " + wav[0], o);
                Assert.Equal("RIFF", System.Text.Encoding.ASCII.GetString(File.ReadAllBytes(wav[0]), 0, 4));
                Assert.Contains("AnswerResult.0  resTxt: mat\n", o);
                Assert.Contains("score: 100  recordWord: mat", o);
                Assert.Contains("clip: ment_Excellent", o);
            }
        }

        // The scoring rule under every take: a number word counts as the same word in the sentence and in what was
        // heard, and only a whole number word is one.
        [Fact]
        public void NumberWordsMatchAsWholeWords()
        {
            Assert.Equal(100f, AI.SpeechRecognitionAnalysis.VoiceMaxMatchAnalysis("I see seven eleven twelve", "i see seven eleven twelve").totalScore);
            Assert.Equal("the cat has a tent", AI.SpeechRecognitionAnalysis.GenerateString("The cat has a tent."));
        }

        [Fact]
        public void BookSpokenSentenceThenSilenceScoredGradedSaved()
        {
            using (var game = new Game())
            {
                var output = game.Play(Enter("BCC_U01", "BK_U01_1#2", "bk") + Take(Path.Combine(Game.Root, "tests/data/the_cat_has_a_hat.wav"), "ment_Good")
                    + Take("silence", "ment_Great") + "quit\n");
                Assert.Contains("AnswerResult.0  resTxt: the cat has a hat\n", output);
                Assert.Contains("score: 100  recordWord: The cat has a hat", output);
                Assert.Contains("grade: S", output);
                Assert.Contains("AnswerResult.0  resTxt: \n", output);
                Assert.Contains("score: 62.095238", output);
                Assert.Contains("grade: D", output);
                Assert.Contains("clip: ment_TryAgain  volume: 1\nAudioSource.Play  clip: ment_Great", output);
                Assert.Single(Regex.Matches(output, "id: star_rate"));
                Assert.DoesNotContain("Exception", output);
                output = game.Play(Enter("BCC_U01", "BK_U01_1#2", "bk") + "screen\nquit\n");
                Assert.Contains("GetScoreInfo.1  key: U01@BCC_U01@1@BK_U01_1@0@BK_SRV", output);
                Assert.Contains("topMenu/starCount  \"5\"", output);
            }
        }
    }
}
