using System;
using System.Resources;
using System.Windows.Forms;

using Minoza.DSS.PatchInstaller.Common;
using Minoza.DSS.PatchInstaller.Options;
using Minoza.DSS.PatchInstaller.Utility;

namespace Minoza.DSS.PatchInstaller.GUI
{
    /// <summary>
    /// メッセージの表示を行います。
    /// Every text is logged; with /s no box is shown and the default answer is returned.
    /// </summary>
    internal static class PatchGUI
    {
        static readonly ResourceManager messages = new ResourceManager("Minoza.DSS.PatchInstaller.GUI.Messages", typeof(PatchGUI).Assembly);

        internal static PatchOptions Option { get; set; }

        /// <summary>
        /// Caption of every box.
        /// </summary>
        internal static string DialogTitle { get; set; }

        /// <summary>
        /// The text of the message, formatted with args when there are any.
        /// </summary>
        internal static DialogResult ShowMessage(MessageID id, MessageBoxButtons buttons, MessageBoxIcon icon, DialogResult defaultResult, params object[] args)
        {
            string text = messages.GetString(id.ToString());
            if (args.Length > 0)
            {
                text = string.Format(text, args);
            }
            return Show(id + ": " + text, text, buttons, icon, defaultResult);
        }

        /// <summary>
        /// The errors that have a message of their own show it; anything else is an internal error.
        /// </summary>
        internal static void ShowErrorMessage(PatchError err)
        {
            MessageID id;
            switch (err)
            {
                case PatchError.Admin_Privileges_Required: id = MessageID.MSG_ADMIN_PRIVILEGES_NEEDED; break;
                case PatchError.Target_Not_Installed: id = MessageID.MSG_TARGET_NOT_INSTALLED; break;
                case PatchError.Target_Version_Error: id = MessageID.MSG_TARGET_VERSION_ERROR; break;
                case PatchError.Target_App_Running: id = MessageID.MSG_TARGET_IS_RUNNING; break;
                default: id = MessageID.MSG_INTERNAL_ERROR; break;
            }
            ShowMessage(id, MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.OK);
        }

        internal static void DispException(Exception ex)
        {
            LogHelper.outErrorLog(ex, "DispException");
            Show("Exception: " + ex.Message, ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.OK);
        }

        private static DialogResult Show(string logText, string text, MessageBoxButtons buttons, MessageBoxIcon icon, DialogResult defaultResult)
        {
            LogHelper.outInfoLog(logText);
            if (Option != null && Option.Silent)
            {
                return defaultResult;
            }
            return MessageBox.Show(text, DialogTitle, buttons, icon);
        }
    }
}
