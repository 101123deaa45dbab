/*
 * Creates the shared menus, dialogs, fader and cover, then adapts every child CanvasScaler to the
 * screen's aspect ratio. It sizes the cover to fill the space left when the screen is taller than
 * the reference layout. Delete tears the panels down in the reverse order of Create.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    public class UICommonMgr : UIMgr
    {
        public UIMenuMain menuMain;
        public UIMenuAbout menuAbout;
        public UIMenuVolume menuVolume;
        public UIMenuMessage menuMessage;
        public UIMenuMessageDetail menuMessageDetail;

        public UIMessageBox messageBox;
        public UIMessageBox noticeBox;
        public UIPrivacyRight privacyRight;
        public UIFader fader;

        public UICover cover;

        public override void Create()
        {
            this.menuMain.Create();
            this.menuAbout.Create();
            this.menuVolume.Create();
            this.menuMessage.Create();
            this.menuMessageDetail.Create();

            this.messageBox.Create();
            this.noticeBox.Create();

            this.privacyRight.Create();
            this.fader.Create();

            // 커버 생성하여 남는 부분을 덮는다.
            this.cover.Create();

            // At least one CanvasScaler must exist among the children, and the first one's
            // reference resolution drives all the calculations below.
            var canvasScalers = GetComponentsInChildren<CanvasScaler>();
            var referenceRatio = canvasScalers[0].referenceResolution.x / canvasScalers[0].referenceResolution.y;
            var systemRatio = (float)Display.main.systemWidth / (float)Display.main.systemHeight;
            // If the screen is narrower than the reference, scalers match width (0); otherwise
            // they match height (1). For example, a 1280x720 reference (1.78) on a 2340x1080
            // screen (2.17) gives 1.
            var matchValue = referenceRatio >= systemRatio ? 0 : 1;

            foreach (var cs in canvasScalers)
                cs.matchWidthOrHeight = matchValue;

            Debug.Log(
                "UICommonMgr.Create.0.1 " +
                " systemWidth: " + Display.main.systemWidth +
                "  systemHeight: " + Display.main.systemHeight +
                "  css[0].referenceResolution.x: " + canvasScalers[0].referenceResolution.x +
                "  css[0].referenceResolution.y: " + canvasScalers[0].referenceResolution.y
                );

            var rt = canvasScalers[0].GetComponent<RectTransform>();
            // Extra vertical space in reference units, split in half for top and bottom. For a
            // 1280x720 reference on a 2048x1536 screen this is (1280*0.75 - 720)/2 = 120. Wider
            // screens give a negative value, which is clamped to 0.
            var coverHeight = (canvasScalers[0].referenceResolution.x * ((float)Display.main.systemHeight / (float)Display.main.systemWidth) - canvasScalers[0].referenceResolution.y) * 0.5f;
            coverHeight = coverHeight > 0 ? coverHeight : 0;
            var size = new Vector2(canvasScalers[0].referenceResolution.x, coverHeight);

            this.cover.Show();
            this.cover.FitWide(size);
        }

        /// <summary>
        /// Reverse of the order used in Create.
        /// </summary>
        public override void Delete()
        {
            this.cover.Delete();
            this.fader.Delete();
            this.privacyRight.Delete();
            this.noticeBox.Delete();
            this.messageBox.Delete();
            this.menuMessageDetail.Delete();
            this.menuMessage.Delete();
            this.menuVolume.Delete();
            this.menuAbout.Delete();
            this.menuMain.Delete();
        }
    }
}
