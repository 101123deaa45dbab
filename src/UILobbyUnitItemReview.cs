/*
 * Lobby unit item for a review that is labelled just "Review", with index 0 and empty info. It
 * keeps the review data, which GetCCResId uses so the owning unit can find it by id, and Delete
 * clears that data before the base teardown.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    public class UILobbyUnitItemReview : UILobbyUnitItem
    {
        public ReviewCCResData reviewCCResData { get; private set; } = null;

        public void Create(Transform parent, ReviewCCResData reviewCCResData, GradeType gradeType)
        {
            Create(reviewCCResData.GetId(), parent, 0, "Review", string.Empty, gradeType, false);
            this.reviewCCResData = reviewCCResData;
        }

        public override void Delete()
        {
            reviewCCResData = null;
            base.Delete();
        }

        public override string GetCCResId()
        {
            // This returns an empty string once Delete has cleared the data, so a deleted item no
            // longer matches in FindUnitItem.
            if (reviewCCResData != null)
            {
                return reviewCCResData.GetId();
            }

            return string.Empty;
        }

        public void OnClick()
        {
            this.onClick?.Invoke(this);
        }
    }
}
