using Jalnera.Framework.Tools;
using System;

namespace Jalnera.Framework.UI
{
    /// <summary>
    /// Alerts, message boxes and tips (MessageBoxWindow), and a one-shot timer. An alert answers its
    /// callback with JSON: {"select_code":1} for confirm, {"select_code":0} for cancel.
    /// </summary>
    public static class UIUtils
    {
        private const string TIP_NAME = "TipWindow";

        public static void OpenAlert(string title, string msg, Action<string> onResult = null)
        {
            OpenAlert(title, msg, null, null, onResult, AlerStyle.UIAlertActionStyleCancel, AlerStyle.UIAlertActionStyleCancel);
        }

        public static void OpenAlert(string title, string msg, string cancelText, string confirmText, Action<string> onResult, AlerStyle cancelStyle, AlerStyle confirmStyle)
        {
            Open(null, MessageBoxWindowParam.Create(title, msg, true, true,
                isConfirm => onResult?.Invoke("{\"select_code\":" + (isConfirm ? 1 : 0) + "}")));
        }

        public static void OpenMessageBox(string title, string content)
        {
            Open(null, MessageBoxWindowParam.Create(title, content, true, false, null));
        }

        public static void OpenMessageBox(object sender, string content, Action onConfirm, Action onCancel)
        {
            Open(sender, MessageBoxWindowParam.Create(string.Empty, content, true, true,
                isConfirm => (isConfirm ? onConfirm : onCancel)?.Invoke()));
        }

        /// <summary>
        /// A text without buttons that closes after it stayed and faded.
        /// </summary>
        public static void ShowTip(string msg, float disapearTime = 1f, float stayTime = 0.7f)
        {
            ShowTip(null, msg, disapearTime, stayTime);
        }

        public static void ShowTip(object sender, string msg, float disapearTime = 1f, float stayTime = 0.7f)
        {
            MessageBoxWindowParam param = MessageBoxWindowParam.Create(string.Empty, msg, false, false, null);
            param.UINameOverride = TIP_NAME;
            param.closeTime = disapearTime + stayTime;
            Open(sender, param);
        }

        /// <summary>
        /// Runs the callback once after the seconds.
        /// </summary>
        public static void TimerCount(float seconds, Action callback)
        {
            new FramesTimer(seconds).Start(callback);
        }

        private static void Open(object sender, MessageBoxWindowParam param)
        {
            UIService<UIManager>.Instance.OpenUI(sender, param);
        }
    }
}
