/*
 * Switches between an activated and a deactivated button, starting deactivated after Create.
 * Clicking the deactivated button only reports ACTIVATING through onClick. The panel changes to
 * the activated look only when the owner calls Actiactivating.
 */
using System;
using UnityEngine;

namespace Phonics
{
    public class UIReviewBWalkieTalky : UIBase
    {
        public enum Click
        {
            ACTIVATING
        }

        public GameObject activatedBtn = null;
        public GameObject deactivatedBtn = null;

        public Action<Click> onClick { get; set; } = null;


        public override void Create()
        {
            base.Create();
            Deactivating();
        }
        public void Actiactivating()
        {
            activatedBtn.SetActive(true);
            deactivatedBtn.SetActive(false);
        }

        public void Deactivating()
        {
            activatedBtn.SetActive(false);
            deactivatedBtn.SetActive(true);
        }

        public void OnDeactivatedBtnClick()
        {
            onClick?.Invoke(Click.ACTIVATING);
        }
    }
}
