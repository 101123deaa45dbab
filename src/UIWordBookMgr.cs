/*
 * Owns every panel of the word book screen and drives their lifecycle as a group. Create builds
 * them from the background up through the toolbars, staff, vowel, quiz, sub-word and book panels,
 * then the popups, the curriculum list and the video popup. Delete tears them down in exactly the
 * reverse order. Panels are inspector fields, so each one must be assigned before Create or Delete
 * is called.
 */
namespace Phonics
{
    /// <summary>
    /// UIWordBookMgr.
    /// </summary>
    public class UIWordBookMgr : UIMgr
    {
        public UIWordBookBG bg;
        public UIWordBookMsgBox msgBox;
        public UIWordBookZalreRio zalreRio;
        public UIWordBookProgress progress;
        public UIWordBookPlaySound playSound;
        public UIWordBookRecordSound recordSound;
        public UIWordBookNext next;
        public UIWordBookTopMenu topMenu;
        public UIWordBookEightCut eightCut;

        public UIWordBookStaffPlayMainWord staffPlayMainWord;
        public UIWordBookStaffPlaySubWordBook staffPlaySubWordBook;
        public UIWordBookStaffRecord staffRecord;

        public UIWordBookVowelPlayVowel vowelPlay;
        public UIWordBookQuiz quiz1;
        public UIWordBookQuiz quiz2;

        public UIWordBookSubWord subWord;

        public UIWordBookBookPlay bookPlay;

        public UIWordBookVocaPopUp vocaPopUp;

        public UILobbyCurriculum curriculums;

        public UIWordBookVideoPopUp videoPopUp;

        /// <summary>
        /// Order here sets the order of creation; bg is built first and the video popup last.
        /// </summary>
        public override void Create()
        {
            bg.Create();
            msgBox.Create();
            zalreRio.Create();
            progress.Create();
            playSound.Create();
            recordSound.Create();
            next.Create();
            topMenu.Create();
            eightCut.Create();

            staffPlayMainWord.Create();
            staffPlaySubWordBook.Create();
            staffRecord.Create();

            vowelPlay.Create();
            quiz1.Create();
            quiz2.Create();

            subWord.Create();

            bookPlay.Create();
            vocaPopUp.Create();

            curriculums.Create();

            videoPopUp.Create();
        }

        /// <summary>
        /// Mirrors Create in reverse, so bg, created first, goes last and stays behind every other
        /// panel while they close.
        /// </summary>
        public override void Delete()
        {
            // 提前资源释放
            videoPopUp.Delete();
            curriculums.Delete();

            vocaPopUp.Delete(); //新发现词汇书弹窗关闭之后，背景略微模糊，故重新排序了释放顺序，保证背景最后消失。
            bookPlay.Delete();

            subWord.Delete();

            quiz2.Delete();
            quiz1.Delete();
            vowelPlay.Delete();

            staffRecord.Delete();
            staffPlaySubWordBook.Delete();
            staffPlayMainWord.Delete();

            eightCut.Delete();
            topMenu.Delete();
            next.Delete();
            recordSound.Delete();
            playSound.Delete();
            progress.Delete();
            zalreRio.Delete();
            msgBox.Delete();
            bg.Delete();
        }
    }
}
