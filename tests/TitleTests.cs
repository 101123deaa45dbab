/*
 * Drives a Game with a script of commands such as waitfor, click, type, key, wait and quit, then
 * asserts on the text it logs. Every script starts from the title sequence. The tests cover
 * startup without a tables file, a required update that opens a download link and quits, failed
 * log-ins before reaching the lobby, and the exit and privacy dialogs.
 */
using System.IO;
using Xunit;

namespace Phonics.Tests
{
    public class TitleTests
    {
        /// <summary>
        /// Put at the start of every script so that later commands run only once the log has
        /// reached this title sequence step.
        /// </summary>
        const string Title = "waitfor SceneTitle.PlaySequence.2\n";

        [Fact]
        public void StartPlaysIntroThenTitle()
        {
            using (var game = new Game())
            {
                var output = game.Play(Title + "quit\n");
                // A failed master config load is expected here, and the game still goes on to
                // reach the title state.
                Assert.Contains("LoadMasterConfig is failed.", output);
                Assert.Contains("App.LoadMasterConfig.5", output);
                Assert.Contains("SceneIntro.PlaySequence.5", output);
                Assert.Contains("state: SceneState_Title", output);
            }
        }

        [Fact]
        public void StartWithoutTablesLogsTheFailureAndOpensTheTitle()
        {
            using (var game = new Game())
            {
                // Copies every file from the player directory except tables.dat into a directory
                // under the game's data path. Pointing the game at that copy makes it start
                // without tables.
                var copy = Path.Combine(game.dataPath, "player");
                foreach (var file in Directory.GetFiles(game.playerDir, "*", SearchOption.AllDirectories))
                {
                    var target = Path.Combine(copy, Path.GetRelativePath(game.playerDir, file));
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    if (Path.GetFileName(file) != "tables.dat") File.Copy(file, target);
                }
                game.playerDir = copy;
                var output = game.Play(Title + "quit\n");
                // The expected path is built from the copy, so the failure message must name the
                // redirected directory.
                Assert.Contains("failed to load tables : " + Path.Combine(copy, "StreamingAssets", "Windows", "tables.dat"), output);
                Assert.Contains("SceneTitle.PlaySequence.2", output);
            }
        }

        [Fact]
        public void RequiredUpdateYesOpensFetchAddressAndQuits()
        {
            var data = Path.GetTempFileName();
            // A temporary copy of the stub server data has last_version_pc raised from 1.9.4 to
            // 2.0.0, which makes the title ask for an update.
            File.WriteAllText(data, File.ReadAllText(Path.Combine(Game.Root, "stubs/Server/data.json")).Replace("\"last_version_pc\": \"1.9.4\"", "\"last_version_pc\": \"2.0.0\""));
            using (var game = new Game(data))
            {
                var output = game.Play(Title + "click App/uiCommonMgr/messageBox OnYesBtnClick\nwait 1\n");
                Assert.Contains("noticeRes is success.", output);
                Assert.Contains("UIBase.Show.1  name: messageBox", output);
                // The link uses the port of this game instance, and Application.Quit must be the
                // very next logged line.
                Assert.Contains("Application.OpenURL  http://127.0.0.1:" + game.port + "/fetch/phonics_pc_32.exe\nApplication.Quit", output);
            }
            File.Delete(data);
        }

        [Fact]
        public void LogInFailsTwiceThenReachesLobby()
        {
            using (var game = new Game())
            {
                const string logIn = "SceneTitle/uiTitleMgr/logIn";
                // First try: wrong password, then dismiss the notice. Second try: type with no
                // text to clear the password, then dismiss the notice again. Third try: the
                // correct password, sent with Return instead of a click, then wait for the lobby
                // with a limit of 20.
                var output = game.Play(Title + "click SceneTitle/uiTitleMgr/menu OnGoBtnClick\nwait 1\n"
                    + $"type {logIn}/id kid01\ntype {logIn}/password nope\nclick {logIn} OnLogInBtnClick\nwait 1\nclick App/uiCommonMgr/noticeBox OnOkBtnClick\n"
                    + $"type {logIn}/password\nclick {logIn} OnLogInBtnClick\nwait 1\nclick App/uiCommonMgr/noticeBox OnOkBtnClick\n"
                    + $"type {logIn}/password pass01\nkey Return\nwaitfor SceneState_Lobby 20\nquit\n");
                // A last noticeBox index greater than the first proves at least two notices were
                // shown, and both came before SceneTitle.LogIn.1. If LogIn.1 never appears,
                // IndexOf returns -1 and the check fails.
                var second = output.LastIndexOf("UIBase.Show.1  name: noticeBox");
                Assert.True(second > output.IndexOf("UIBase.Show.1  name: noticeBox"));
                Assert.True(second < output.IndexOf("SceneTitle.LogIn.1"));
                Assert.Contains("\"userName\":\"Mina Kim\"", output);
                Assert.Contains("state: SceneState_Lobby", output);
            }
        }

        [Fact]
        public void ExitNoClosesPrivacyOpensAndClosesExitYesQuits()
        {
            using (var game = new Game())
            {
                // Declines exit from the menu, opens and closes privacy from the log-in panel,
                // then accepts exit from that panel.
                var output = game.Play(Title + "click SceneTitle/uiTitleMgr/menu OnExitBtnClick\nclick App/uiCommonMgr/messageBox OnNoBtnClick\nwait 1\n"
                    + "click SceneTitle/uiTitleMgr/menu OnGoBtnClick\nwait 1\nclick SceneTitle/uiTitleMgr/logIn OnPrivacyBtnClick\nwait 1\n"
                    + "click App/uiCommonMgr/privacyRight OnCloseBtnClick\nwait 1\nclick SceneTitle/uiTitleMgr/logIn OnExitBtnClick\nclick App/uiCommonMgr/messageBox OnYesBtnClick\nwait 1\n");
                Assert.Contains("_msgClick: NO  _id: EXIT", output);
                Assert.Contains("UIBase.Show.1  name: privacyRight", output);
                Assert.Contains("UIBase.Hide.1  name: privacyRight", output);
                // Clicking Yes must hide the message box and quit, with nothing logged in between.
                Assert.Contains("Click.EXIT.UIMessageBox.Click.YES\nUIBase.Hide.1  name: messageBox\nApplication.Quit", output);
            }
        }
    }
}
