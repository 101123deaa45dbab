using System.Text.RegularExpressions;
using Xunit;

namespace Phonics.Tests
{
    // The word-book lessons that need no microphone, each entered from the lobby's curriculum and played to its end.
    public class LessonTests
    {
        /// <summary>
        /// Path prefix of the word-book scene's UI manager; every tap inside a lesson is addressed
        /// under it.
        /// </summary>
        const string WB = "SceneWordBook/uiMgr/";
        /// <summary>
        /// The lobby is reached by the log-in script alone, so every lesson script starts with it.
        /// </summary>
        const string Lobby = Game.LogIn;

        // Logs in, opens the unit item and picks the curriculum row; waits until the lesson has started.
        static string Enter(string item, string row, string started) => Lobby
            + $"click SceneLobby/uiLobbyMgr/units/unitItemScrollRect/content/U01/unitItemScrollRect/content/{item} OnClick\n"
            + $"click SceneLobby/uiLobbyMgr/curriculums/curriculumItemScrollRect/content/{row} OnClick\nwaitfor {started}\n";

        // Three plays (each once the lesson takes the play button: after `first`, then after `ready`), three stars, NEXT.
        static string ThreeStars(string first, string ready)
        {
            var s = "";
            // Round 0 is preceded by first, and rounds 1 and 2 by ready. Each round waits for the
            // star ment, with a limit of 60, before the next begins. With first "" and ready
            // Click, the first play is clicked at once and the later ones wait for the click
            // sound.
            for (int i = 0; i < 3; i++) s += (i == 0 ? first : ready) + $"click {WB}playSound OnPlaySoundBtnClick\nwaitfor id: star_rate 60\n";
            // NEXT is clicked only after "name: next" has appeared in the log following the third
            // star.
            return s + $"waitfor name: next\nclick {WB}next OnNextBtnClick\n";
        }

        /// <summary>
        /// A ready step that waits for the acti_click sound id to appear in the player's log.
        /// </summary>
        const string Click = "waitfor id: acti_click\n";

        static string Play(string commands)
        {
            // Each call gets its own server, port and data folder, which Dispose removes when the
            // using block ends.
            using (var game = new Game()) return game.Play(commands);
        }

        // Three stars, every waitfor met, and the next lesson (or the lobby's curriculum key) reached.
        static void Stars(string output, string key)
        {
            // Exactly three star ments, not at least three.
            Assert.Equal(3, Regex.Matches(output, "Play  id: star_rate").Count);
            // Game.Play appends the exit code last, so this checks the player's own exit code was
            // 0.
            Assert.EndsWith("exit 0", output);
            // The key is fetched after NEXT, which ties the finished lesson to the place it leads
            // to.
            Assert.Contains("GetScoreInfo.0  key: " + key, output);
            // Play joins standard output and error, so exception text in either stream fails the
            // test.
            Assert.DoesNotContain("Exception", output);
        }

        [Fact]
        public void MainWordEightCutVideoStarsSpeedsExitAndSavedScore()
        {
            using (var game = new Game())
            {
                // The video is ended by calling its finished handler rather than by waiting for
                // it. Speed goes to 0.8 and then 1.2 before the first play, and back to 0.8 before
                // each later play, with a screen dump after each.
                var output = game.Play(Enter("WCC_U01", "MW_CAT#1", "UIWordBookVideoPopUp.setUrl.0") + $"waitfor OnUrlChanged\nclick {WB}videoPopUp OnVideoFinished\n"
                    + $"waitfor clip: ment_ecv_enter\nclick {WB}topMenu OnSpeechSpeed_0_8_BtnClick\nclick {WB}topMenu OnSpeechSpeed_1_2_BtnClick\n"
                    + ThreeStars("", Click + $"click {WB}topMenu OnSpeechSpeed_0_8_BtnClick\nscreen\n") + $"waitfor Sequence_MainWordStaffPlayView.0\n{Click}click {WB}topMenu OnExitBtnClick\nwaitfor SceneState_Lobby.Sequence.2\nquit\n");
                Assert.Contains("OnUrlChanged  URL changed  eventArgs.Url: http://127.0.0.1/video/cat.mp4", output);
                Assert.Contains("UIBase.Hide.1  name: videoPopUp", output);
                // The example clip plays once per round.
                Assert.Equal(3, Regex.Matches(output, "clip: c-at").Count);
                // The dump shows the 0.8 button selected, since it was pressed last.
                Assert.Contains("topMenu/speechSpeed_0_8_Selected  \"0.8\"", output);
                Stars(output, "U01@WCC_U01@1@MW_CAT@0@MW_SPV");
                // Only the text after the next lesson started is searched, so the lobby state must
                // come from the exit button and not from the log-in.
                Assert.Contains("state: SceneState_Lobby", output.Substring(output.IndexOf("Sequence_MainWordStaffPlayView.0")));

                // On the second visit the video popup is closed with its close button instead of
                // being finished.
                output = game.Play(Lobby + "click SceneLobby/uiLobbyMgr/units/unitItemScrollRect/content/U01/unitItemScrollRect/content/WCC_U01 OnClick\nscreen\n"
                    + "click SceneLobby/uiLobbyMgr/curriculums/curriculumItemScrollRect/content/MW_CAT#1 OnClick\nwaitfor UIWordBookVideoPopUp.setUrl.0\n" + $"wait 1\nclick {WB}videoPopUp OnCloseBtnClick\nwait 2\nscreen\nquit\n");
                // Any grade letter passes; the pattern pins its form, a lowercase child name
                // holding the uppercase letter.
                Assert.Matches("content/MW_CAT/[sabcd]  \"[SABCD]\"", output);
                // On re-entry the fetched key ends in MW_ECV, unlike the MW_SPV key fetched after
                // the first visit's NEXT.
                Assert.Contains("GetScoreInfo.1  key: U01@WCC_U01@0@MW_CAT@0@MW_ECV", output);
                Assert.Contains("UIWordBookVideoPopUp.OnCloseBtnClick.0", output);
                // The three stars won on the first visit show after the new log-in.
                Assert.Contains("topMenu/starCount  \"3\"", output);
            }
        }

        [Fact]
        public void MainWordStaffPlayTappedWordPlays()
        {
            // The word is tapped after the click sound and before the first play; round 0 then
            // waits one second instead.
            var output = Play(Enter("WCC_U01", "MW_CAT#2", "Sequence_MainWordStaffPlayView.0") + $"{Click}click {WB}staffPlayMainWord/play/words1 OnWordClick\n"
                + ThreeStars("wait 1\n", Click) + "waitfor Sequence_MainWordStaffRecordView.0\nquit\n");
            // The tapped word's clip must be the very next line after the click command.
            Assert.Contains("OnWordClick\nAudioSource.Play  clip: bat", output);
            Stars(output, "U01@WCC_U01@2@MW_CAT@0@MW_SRV");
        }

        [Fact]
        public void MainWordVowelPlayTappedVowelPlays()
        {
            // The vowel is tapped two seconds in, and all three rounds start after a fixed
            // 3-second wait rather than after a sound.
            var output = Play(Enter("WCC_U01", "MW_CAT#4", "Sequence_MainWordVowelPlayView.0") + $"wait 2\nclick {WB}vowelPlay/alphabets1 OnAlphabetClick\n"
                + ThreeStars("wait 3\n", "wait 3\n") + "waitfor Sequence_SubWordEightCut.0\nquit\n");
            Assert.Contains("AudioSource.Play  clip: e  volume", output);
            // The vowel-row clip plays once per round.
            Assert.Equal(3, Regex.Matches(output, "clip: a-e-i-o-u").Count);
            Stars(output, "U01@WCC_U01@4@SW_BAT@0@SW_ECV");
        }

        [Fact]
        public void SubWordEightCut()
        {
            var output = Play(Enter("WCC_U01", "SW_BAT", "Sequence_SubWordEightCut.0") + ThreeStars(Click, Click) + "waitfor Sequence_SubWordStaffPlayView.0\nquit\n");
            // Each play logs the eight-cut audio name together with its clip.
            Assert.Equal(3, Regex.Matches(output, "ecAudio: b-at  ecAudioClip: b-at").Count);
            Stars(output, "U01@WCC_U01@5@SW_HAT@0@SW_SPV");
        }

        [Fact]
        public void SubWordStaffPlay()
        {
            var output = Play(Enter("WCC_U01", "SW_HAT", "Sequence_SubWordStaffPlayView.0") + ThreeStars(Click, Click) + "waitfor Sequence_SubWordStaffRecordView.0\nquit\n");
            Assert.Contains("imageName: pic_hat  sprite: pic_hat", output);
            Assert.Equal(3, Regex.Matches(output, "clip: hat  volume").Count);
            Stars(output, "U01@WCC_U01@6@SW_MAT@0@SW_SRV");
        }

        [Fact]
        public void SubWordViewTappedCardPlaysThenLobby()
        {
            // Tapping words2 and then the letter each plays a clip. Later rounds tap words0 twice
            // before the click sound.
            var output = Play(Enter("WCC_U01", "WCC_U01", "Sequence_SubWordSubWordView.0") + $"{Click}click {WB}subWord/words2\nclick {WB}subWord/letter\n"
                + ThreeStars("wait 1\n", $"click {WB}subWord/words0\nclick {WB}subWord/words0\n{Click}") + "waitfor SceneState_Lobby.Sequence.2\nquit\n");
            // Pins the order: the word's clip at volume 1, then the next command, then the
            // letter's clip.
            Assert.Contains("words2\nAudioSource.Play  clip: mat  volume: 1\n> click SceneWordBook/uiMgr/subWord/letter\nAudioSource.Play  clip: -at", output);
            Stars(output, "U01@WCC_U01@9@WCC_U01@0@SW_SWV");
            // Only the text after NEXT is searched, so the lobby state must follow this lesson's
            // NEXT.
            Assert.Contains("state: SceneState_Lobby", output.Substring(output.IndexOf("name: next")));
        }

        [Fact]
        public void BookStaffPlayTappedWordOpensSpelling()
        {
            // Tapping the word opens the spelling popup, which is closed two seconds after the
            // word's clip, before the plays begin.
            var output = Play(Enter("BCC_U01", "BK_U01_1#1", "Sequence_BookStaffPlayView.0") + $"{Click}click {WB}staffPlaySubWordBook/staff/word/wordSlot/cat OnBtnClick\n"
                + $"waitfor clip: cat\nwait 2\nclick {WB}vocaPopUp OnCloseBtnClick\n" + ThreeStars("wait 1\n", Click) + "waitfor Sequence_BookStaffRecordView.0\nquit\n");
            // The popup shows before the first letter clip plays.
            Assert.Contains("UIBase.Show.1  name: vocaPopUp\nAudioSource.Play  clip: c", output);
            Assert.Contains("UIBase.Hide.1  name: vocaPopUp", output);
            Stars(output, "U01@BCC_U01@1@BK_U01_1@0@BK_SRV");
        }

        [Fact]
        public void BookGroupPlayThenLobby()
        {
            const string row = WB + "bookPlay/scrollRect/content/BK_U01_2";
            // At 0.8 the sentence's 3 s clip plays for 3.75 s, and its bar with it.
            var output = Play(Enter("BCC_U01", "BCC_U01", "BookGroupBookPlayView.0") + $"wait 2\nclick {WB}topMenu OnSpeechSpeed_0_8_BtnClick\n"
                + $"click {row} OnSentenceBtnClick\nwait 3.5\nscreen\nwait 0.5\nclick {row}/region/mat OnBtnClick\nwaitfor clip: mat\nwait 2\nclick {WB}vocaPopUp OnCloseBtnClick\n"
                + ThreeStars("wait 1\n", "wait 3\n") + "waitfor SceneState_Lobby.Sequence.2\nquit\n");
            Assert.Contains("_letter: 1\nAudioSource.Play  clip: bk_u01_2", output);
            // The dump taken 3.5 s after the sentence tap falls inside the 3.75 s of the slowed
            // clip, so the play button still shows on.
            Assert.Contains("BK_U01_2/playBtn  (on)", output);
            // The tapped region opens the popup for its own word.
            Assert.Contains("letter: mat", output);
            Stars(output, "U01@BCC_U01@3@BCC_U01@0@BG_BPV");
            Assert.Contains("state: SceneState_Lobby", output.Substring(output.IndexOf("name: next")));
        }

        [Fact]
        public void BookGroupExitInPauseAfterFirstSentenceAwardsNoStar()
        {
            // Exit is tapped 3.45 s after the first sentence's clip starts, before any play button
            // is clicked.
            var output = Play(Enter("BCC_U01", "BCC_U01", "BookGroupBookPlayView.0") + $"wait 2\nclick {WB}playSound OnPlaySoundBtnClick\nwaitfor clip: bk_u01_1\n"
                + $"wait 3.45\nclick {WB}topMenu OnExitBtnClick\nwaitfor SceneState_Lobby.Sequence.2\nquit\n");
            // No star ment at all appears in the log.
            Assert.DoesNotContain("star_rate", output);
            Assert.EndsWith("exit 0", output);
        }
    }
}
