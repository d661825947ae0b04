/*
 * Letter-writing pop-up. Send hands the saved nickname and the typed text to
 * ReadOtherPlayerLetter, and the callback's code decides whether the form clears and closes.
 * Update polls the pending upload each frame while the form is active.
 */
using BRARILIO;
using UnityEngine;
using UnityEngine.UI;

namespace DemoProject
{
    /// <summary>
    /// 写信窗体：昵称确认后打开（LookAtTheLetterPanel / ReadLetterWindow），玩家写下信的内容，
    /// 连同昵称投给其他玩家（ReadOtherPlayerLetter.SendMsg 的 "upload"）。
    /// </summary>
    public class EpistolizePanel : BaseUIForm
    {
        //信的内容
        public InputField inputField;

        void Awake()
        {
            CurrentUIType.UIForms_Type = UIFormType.PopUp;
            CurrentUIType.UIForms_ShowMode = UIFormShowMode.ReverseChange;
            CurrentUIType.UIForm_LucencyType = UIFormLucenyType.Lucency;
        }

        /// <summary>
        /// Runs only while this object is active, so a hidden form no longer advances the upload
        /// timeout.
        /// </summary>
        void Update()
        {
            // 投稿的超时只在每帧调用时计时
            Singleton<ReadOtherPlayerLetter>.Instance.CheckWriteSendTimedOut();
        }

        //投递按钮
        public void Send()
        {
            // Only a truly empty field is refused; whitespace-only text is still sent.
            if (inputField.text == string.Empty)
            {
                return;
            }
            // PlayerPrefs.GetString returns an empty string when no nickname has been saved, and
            // that empty value is still sent.
            Singleton<ReadOtherPlayerLetter>.Instance.SendMsg(PlayerPrefs.GetString("nickname"), inputField.text, (code) =>
            {
                // 0 服务器已收下；1 超时、2 仍在等待时保留内容，可再投一次
                if (code == 0)
                {
                    // The text is cleared before closing, so the next opening starts blank.
                    inputField.text = string.Empty;
                    CloseUIForm();
                }
            });
        }

        //关闭按钮
        public void Close()
        {
            CloseUIForm();
        }
    }
}
