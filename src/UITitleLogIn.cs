/*
 * Log-in panel that prefills the saved user id, steers keyboard focus, and reports log-in, exit
 * and privacy requests through onClick along with the id and password text. Show reloads the id
 * from PlayerPrefs and clears the password. It then gives base.Show a finish callback that focuses
 * the right field and sets isVisible, which turns on Tab and Return handling in Update. Hide turns
 * that handling off before hiding. SaveLoginInfo keeps only the id and deletes any stored user_pw
 * entry.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    public class UITitleLogIn : UIBase
    {
        public enum Click
        {
            LOG_IN,
            EXIT,
            PRIVACY
        }

        public InputField id = null;
        public InputField password = null;

        public Action<Click, string, string> onClick { get; set; } = null;

        /// <summary>
        /// True from Show's finish callback until Hide. Update ignores keys while it is false.
        /// </summary>
        private bool isVisible = false;

        /// <summary>
        /// The caller's callback from Show, run after a field has been focused.
        /// </summary>
        private Action onFinished = null;

        public override void Create()
        {
            id.text = string.Empty;
            password.text = string.Empty;
        }
        private void Update()
        {
            if (isVisible)
            {
                if (Input.GetKeyDown(KeyCode.Tab))
                {
                    // Tab moves from id to password. From anywhere else, including password or no
                    // focus, it goes back to id.
                    if (id.isFocused)
                    {
                        password.Select();
                    }
                    else
                    {
                        id.Select();
                    }
                }

                if (Input.GetKeyDown(KeyCode.Return))
                {
                    // Return submits exactly as the log-in button does, with the fields' current
                    // text.
                    onClick?.Invoke(Click.LOG_IN, id.text, password.text);
                }
            }

        }

        public override void Hide()
        {
            isVisible = false;
            base.Hide();
        }

        public void setFocuseToID()
        {
            isVisible = true;
            id.Select();
            onFinished?.Invoke();
        }

        public void setFocuseToPassword()
        {
            isVisible = true;
            password.Select();
            onFinished?.Invoke();
        }

        public override void Show(Action _onFinished)
        {
            ResetId();
            ResetPassword();

            onFinished = _onFinished;

            // The password was just cleared, so with a saved id focus goes to the password field,
            // and without one it goes to the id field.
            if (id.text.Equals(string.Empty))
            {
                // isVisible관련 로직이 Hide관련 Tween의 완료된후 호출됨. 그때는 isVisible = false
                base.Show(setFocuseToID);
            }
            else if (password.text.Equals(string.Empty))
            {
                // isVisible관련 로직이 Hide관련 Tween의 완료된후 호출됨. 그때는 isVisible = false
                base.Show(setFocuseToPassword);
            }
            else
            {
                // isVisible관련 로직이 Hide관련 Tween의 완료된후 호출됨. 그때는 isVisible = false
                base.Show(setFocuseToID);
            }
        }

        //플레이어프렙스로부터 아이디를 불러옴
        public void ResetId()
        {
            id.text = string.Empty;

            // PlayerPrefs.GetString returns an empty string when user_id was never saved, which
            // makes Show focus the id field.
            id.text = PlayerPrefs.GetString("user_id");
        }

        //패스워드를 비움
        public void ResetPassword()
        {
            password.text = string.Empty;
            Debug.Log("UITitleLogIn.ResetPassword.1   t_userPass set empty ");

        }

        //버튼 클릭시 아이디를 PlayerPrefs에 설정
        public void SaveLoginInfo()
        {
            // Only the id is kept between sessions; the password is never written here.
            PlayerPrefs.SetString("user_id", id.text);
            Debug.Log("UITitleLogIn.SaveLoginInfo.1   id.text: " + id.text);
            PlayerPrefs.DeleteKey("user_pw");
        }

        // OnClick Button
        public void OnLogInBtnClick()
        {
            onClick?.Invoke(Click.LOG_IN, id.text, password.text);
        }

        // OnClick Button
        public void OnExitBtnClick()
        {
            // Exit and privacy pass empty strings in place of the credentials.
            onClick?.Invoke(Click.EXIT, string.Empty, string.Empty);
        }

        // OnClick Button
        public void OnPrivacyBtnClick()
        {
            onClick?.Invoke(Click.PRIVACY, string.Empty, string.Empty);
        }
    }
}
