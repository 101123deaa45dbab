using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace Phonics.Tests
{
    public class LobbyTests
    {
        const string LogIn = Game.LogIn;
        const string Units = "click SceneLobby/uiLobbyMgr/units/unitItemScrollRect/content/";
        const string Rows = "click SceneLobby/uiLobbyMgr/curriculums/curriculumItemScrollRect/content/";
        /// <summary>
        /// Opens the main menu and starts a handler name ending in On, which the caller completes:
        /// Menu + "AboutBtnClick" clicks OnAboutBtnClick.
        /// </summary>
        const string Menu = "click SceneLobby/uiLobbyMgr/topMenu OnMenuBtnClick\nclick App/uiCommonMgr/menuMain On";

        [Fact]
        public void LobbyShowsUnitsAndAsksToGoToTheLastPlace()
        {
            var data = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
            // Setting playLctn to U02 makes the lobby offer the last place. The Replace needs the
            // exact empty-field text in data.json, or the file is copied unchanged.
            File.WriteAllText(data, File.ReadAllText(Path.Combine(Game.Root, "stubs/Server/data.json")).Replace("\"playLctn\": \"\"", "\"playLctn\": \"U02\""));
            using (var game = new Game(data))
            {
                var output = game.Play(LogIn + "screen\nclick App/uiCommonMgr/messageBox OnYesBtnClick\nwait 0.5\n");
                Assert.Contains("U02/label  \"Short i\"", output);
                Assert.Contains("U01/unitItemScrollRect/content/BCC_U01/info  \"The Cat and the Hat\"", output);
                Assert.Contains("U01/unitItemScrollRect/content/RVCC_U01/type  \"Review\"", output);
                Assert.Contains("topMenu/userName  \"Mina Kim\"", output);
                // Built from the current year, so the check holds in any year.
                Assert.Contains("topMenu/date  \"" + DateTime.Now.Year + "년", output);
                Assert.Contains("messageBox/message  \"최근 학습 위치로 이동하시겠어요?\"", output);
                // Answering yes is followed by the unit scroll's message and then by the box
                // hiding.
                Assert.Contains("_id: UNIT_SCROLL\nUIBase.Hide.0  name: messageBox", output);
                Assert.DoesNotContain("Exception", output);
            }
            // Deleted after the using block, once the server that read it has been killed.
            File.Delete(data);
        }

        // Unit 2's first MW_PIG row with MW_ECV heard 3 of 3 times (100) and MW_SPV 1 of 3 (80): the grade of 90 is "A".
        [Fact]
        public void RowGradeIsTheAverageOfItsViews()
        {
            // Builds one saveDataList entry whose saveData is the Base64 of the view's JSON with
            // _repeatCount set. Saved(0, "MW_ECV", 3) gives the code
            // U02@WCC_U02@0@MW_PIG@0@MW_ECV.
            string Saved(int index, string view, int count) => "{\"saveCode\": \"U02@WCC_U02@0@MW_PIG@" + index + "@" + view + "\", \"saveData\": \""
                + Convert.ToBase64String(Encoding.UTF8.GetBytes("{\"$type\":\"Phonics.DataMgr+" + view + ", Assembly-CSharp\",\"_repeatCount\":" + count
                + ",\"_scoreType\":0,\"_maxRepeatCount\":3,\"_evaluateScore\":-1.0}")) + "\"}";
            var data = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
            // The Replace needs saveDataList to be empty in data.json.
            File.WriteAllText(data, File.ReadAllText(Path.Combine(Game.Root, "stubs/Server/data.json"))
                .Replace("\"saveDataList\": []", "\"saveDataList\": [" + Saved(0, "MW_ECV", 3) + ", " + Saved(1, "MW_SPV", 1) + "]"));
            using (var game = new Game(data))
            {
                var output = game.Play(LogIn + Units + "U02/unitItemScrollRect/content/WCC_U02 OnClick\nscreen\n");
                Assert.Contains("content/MW_PIG/a  \"A\"", output);
            }
            File.Delete(data);
        }

        [Fact]
        public void CurriculumRowLeavesForItsState()
        {
            using (var game = new Game())
            {
                // A review row is listed, the list is closed, then a word row is opened. The last
                // waitfor allows up to 10 for the word-book state.
                var output = game.Play(LogIn + Units + "U02/unitItemScrollRect/content/RVCC_U02 OnClick\nscreen\n"
                    + "click SceneLobby/uiLobbyMgr/curriculums OnCloseBtnClick\n" + Units + "U01/unitItemScrollRect/content/WCC_U01 OnClick\nscreen\n"
                    + Rows + "MW_CAT#2 OnClick\nwaitfor state: SceneState_WordBook 10\n");
                Assert.Contains("content/RV_U02_B/index  \"2\"", output);
                Assert.Contains("UIBase.Hide.0  name: curriculums", output);
                Assert.Contains("content/WCC_U01/info  \"Word All\"", output);
                // Leaving for a lesson saves the unit as the last place, the same field the first
                // test plants as U02.
                Assert.Contains("SavePlayLctnReq  playLctn: U01", output);
                // No waitfor in the script may time out.
                Assert.DoesNotContain("waitfor failed", output);
            }
        }

        [Fact]
        public void MenusOpenAndClose()
        {
            using (var game = new Game())
            {
                // Volume is set through the scroll bar's set_value to 0.35. The script then logs
                // out, logs back in, and quits with a nine-second wait still queued.
                var output = game.Play(LogIn + Menu + "AboutBtnClick\nclick App/uiCommonMgr/menuAbout OnBackBtnClick\n"
                    + "click App/uiCommonMgr/menuMain OnVolumeBtnClick\nclick App/uiCommonMgr/menuVolume/scrollBar set_value 0.35\n"
                    + "click App/uiCommonMgr/menuVolume OnVolume\nscreen\nclick App/uiCommonMgr/menuVolume OnCloseBtnClick\n"
                    + Menu + "MessageBtnClick\nclick App/uiCommonMgr/menuMessage/menuMessageItemContentRoot/1 OnClick\nscreen\n"
                    + "click App/uiCommonMgr/menuMessageDetail OnCloseBtnClick\n" + Menu + "LogOutBtnClick\n"
                    + "click App/uiCommonMgr/messageBox OnYesBtnClick\nwaitfor state: SceneState_Title\n"
                    + LogIn + Menu + "MessageBtnClick\nscreen\nclick App/uiCommonMgr/menuMessage OnCloseBtnClick\n"
                    + Menu + "QuitBtnClick\nclick App/uiCommonMgr/messageBox OnYesBtnClick\nwait 9\n");
                Assert.Contains("UIBase.Hide.0  name: menuAbout", output);
                Assert.Contains("menuVolume/volume  \"35%\"", output);
                // The close click's sound plays at the new volume of 0.35.
                Assert.Contains("menuVolume OnCloseBtnClick\nAudioController.Play  id: acti_click  seconds: 0.2  volume: 0.35\n", output);
                // The title text appears twice: at the first log-in and after logging out.
                Assert.Equal(2, Regex.Matches(output, "titleText  \"Welcome to the phonics course\"").Count);
                Assert.Contains("menuMessageDetail/detail  \"The server will be checked on Sunday from 2 to 4 a.m.\"", output);
                Assert.Contains("_id: QUIT\nApplication.Quit", output);
                // The player must stop on Application.Quit before it reaches the final wait 9.
                Assert.DoesNotContain("> wait 9", output);
                Assert.DoesNotContain("Exception", output);
            }
        }
    }
}
