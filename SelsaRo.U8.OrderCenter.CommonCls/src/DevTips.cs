/*
 * Shows DevExpress XtraMessageBox dialogs and returns the user's DialogResult. Calls flow from
 * ShowMsg(msg, type), which picks a default caption, to ShowMsg(msg, caption, type), then
 * ShowMsgBox, which picks the buttons and default button and hands off to the Question, Warning,
 * Information, Show or Exception wrappers, each of which fixes an icon. The owner overload of
 * ShowMsg skips that chain and calls XtraMessageBox directly, so the dialog is tied to the given
 * window. The class keeps no state, so its static methods can be called in any order.
 */
using DevExpress.XtraEditors;
using System;
using System.Windows.Forms;
namespace SelsaRo.U8.OrderCenter.CommonCls
{
    /// <summary>
    /// 软件消息对话框集中类
    /// </summary>
    public class DevTips
    {
        /// <summary>
        /// 消息显示对话框类型 
        /// </summary>
        public enum MsgType { OK, Warning, Question, Exception, YesNoCancel, YesNo,
            //各模块沿用的别名：提示归OK，警告归Warning，错误归Exception，询问归Question
            Info = OK, INFO = OK, info = OK, Information = OK, information = OK, Msg_Info = OK, Tips = OK, Tip = OK, tips = OK, 提示 = OK,
            /// <summary>
            /// Every alias is assigned one of the six base values, so the switches below need no
            /// alias cases: MsgType.Error equals Exception and takes that branch, and Tips takes
            /// the OK branch.
            /// </summary>
            Hints = OK, mtHint = OK, Msg_Prompt = OK, Msg_Right = OK, MSG = OK, mtMessageBox = OK, Show = OK, Default = OK,
            warning = Warning, Warn = Warning, WARN = Warning, warnning = Warning, 警告 = Warning, Msg_Warn = Warning, AttentionMsg = Warning,
            Error = Exception, error = Exception, ERROR = Exception, ERR = Exception, Err = Exception, 错误 = Exception,
            MsgError = Exception, Msg_Error = Exception, mtError = Exception,
            /// <summary>
            /// Because names share values, turning a value back into text with ToString may give an
            /// alias instead of the base name, so compare values rather than names.
            /// </summary>
            QUERY = Question, YESNO = YesNo };

        /// <summary>
        /// Maps each message type to its default caption and forwards to the caption overload.
        /// Exception shows the error dialog and always reports OK, because the error box has only
        /// an OK button. An unknown value shows nothing and returns Cancel.
        /// </summary>
        public static DialogResult ShowMsg(string msg, MsgType msgType = MsgType.OK)
        {
            switch (msgType)
            {
                case MsgType.OK:
                    // Example: ShowMsg("saved", MsgType.Tips) has the value OK, so it becomes
                    // ShowMsg("saved", "信息", OK), then ShowMsgBox, then Show with an OK button and
                    // the Asterisk icon.
                    return ShowMsg(msg, "信息", MsgType.OK);

                // Question ends up as an OK/Cancel box with Cancel as the default button, so
                // callers must test for DialogResult.OK, not Yes.
                case MsgType.Question:
                    return ShowMsg(msg, "确认", MsgType.Question);

                case MsgType.Warning:
                    return ShowMsg(msg, "警告", MsgType.Warning);

                case MsgType.Exception:
                    // The caption-free Exception wrapper supplies its own caption, so no default
                    // caption is picked here, and that dialog's own result is dropped.
                    Exception(msg);
                    return DialogResult.OK;

                case MsgType.YesNoCancel:
                    return ShowMsg(msg, "请选择", MsgType.YesNoCancel);

                case MsgType.YesNo:
                    return ShowMsg(msg, "请选择", MsgType.YesNo);
            }

            return DialogResult.Cancel;
        }

        /// <summary>
        /// 消息框显示 
        /// </summary>
        public static DialogResult ShowMsg(string msg, string caption, MsgType msgType)
        {
            // Passes the caller's caption through unchanged for the five dialog types; the choice
            // of buttons for each type happens one level down in ShowMsgBox.
            switch (msgType)
            {
                case MsgType.OK:
                    return ShowMsgBox(msg, caption, msgType);

                case MsgType.Question:
                    return ShowMsgBox(msg, caption, msgType);

                case MsgType.Warning:
                    return ShowMsgBox(msg, caption, msgType);

                case MsgType.Exception:
                    // The caller's caption is ignored here, because Exception(msg) always uses its
                    // own fixed caption.
                    Exception(msg);
                    return DialogResult.OK;

                case MsgType.YesNoCancel:
                    return ShowMsgBox(msg, caption, msgType);

                case MsgType.YesNo:
                    return ShowMsgBox(msg, caption, msgType);

            }

            return DialogResult.Cancel;
        }

        /// <summary>
        /// 消息框显示
        /// </summary>
        public static DialogResult ShowMsgBox(string msg, string catpion, MsgType msgType)
        {
            // Default-button indexes count from the left, so Button2 on YesNo is No and Button3 on
            // YesNoCancel is Cancel. Pressing Enter therefore picks the non-committing answer.
            switch (msgType)
            {
                case MsgType.OK:
                    return Show(msg, catpion, MessageBoxButtons.OK);

                case MsgType.Question:
                    // Uses the four-argument Question overload because it is the only Question
                    // overload that takes a default button.
                    return Question(msg, catpion, MessageBoxButtons.OKCancel, MessageBoxDefaultButton.Button2);

                case MsgType.Warning:
                    // Warning has no default-button overload, and a single OK button needs none.
                    return Warning(msg, catpion, MessageBoxButtons.OK);

                // Exception uses its own dialog, with a fixed caption and the Hand icon, and
                // always returns OK.
                case MsgType.Exception:
                    Exception(msg);
                    return DialogResult.OK;

                case MsgType.YesNoCancel:
                    // YesNoCancel and YesNo go through Information, so they show the Asterisk icon
                    // rather than the Question icon even though they ask for a choice.
                    return Information(msg, catpion, MessageBoxButtons.YesNoCancel, MessageBoxDefaultButton.Button3);

                case MsgType.YesNo:
                    return Information(msg, catpion, MessageBoxButtons.YesNo, MessageBoxDefaultButton.Button2);
            }

            return DialogResult.Cancel;
        }



        /// <summary>
        /// 消息框显示
        /// </summary>
        public static DialogResult ShowMsg(IWin32Window owner, string msg, MsgType msgType)
        {
            // Matches the captions, buttons and default buttons of the chain above, but passes the
            // owner to XtraMessageBox. Exception goes through Show with the Hand icon instead of
            // the Exception wrapper, which takes no owner.
            switch (msgType)
            {
                case MsgType.OK:
                    return Show(owner, msg, "信息", MessageBoxButtons.OK);

                case MsgType.Question:
                    return XtraMessageBox.Show(owner, msg, "确认", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);

                case MsgType.Warning:
                    return Show(owner, msg, "警告", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

                case MsgType.Exception:
                    // The dialog's result is discarded, as in the other overloads that report OK
                    // for errors.
                    Show(owner, msg, "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return DialogResult.OK;

                case MsgType.YesNoCancel:
                    return XtraMessageBox.Show(owner, msg, "请选择", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button3);

                case MsgType.YesNo:
                    return XtraMessageBox.Show(owner, msg, "请选择", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2);
            }

            return DialogResult.Cancel;
        }

        /// <summary>
        /// The Show overloads without an explicit icon use Asterisk, the same icon as Information.
        /// </summary>
        public static DialogResult Show(string text)
        {
            // Passes only the text, so the caption, buttons and icon are left to XtraMessageBox's
            // own defaults.
            return XtraMessageBox.Show(text);
        }

        public static DialogResult Show(string text, string caption)
        {
            // Adds only a caption, so the buttons and icon stay at the XtraMessageBox defaults.
            return XtraMessageBox.Show(text, caption);
        }

        /// <summary>
        /// ShowMsgBox calls this for MsgType.OK with a single OK button.
        /// </summary>
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons)
        {
            return XtraMessageBox.Show(text, caption, buttons, MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// The owner overload of ShowMsg calls this for MsgType.OK.
        /// </summary>
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons)
        {
            return XtraMessageBox.Show(owner, text, caption, buttons, MessageBoxIcon.Asterisk);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return XtraMessageBox.Show(text, caption, buttons, icon);
        }

        /// <summary>
        /// The owner overload of ShowMsg calls this for Warning, with the Exclamation icon, and for
        /// Exception, with the Hand icon.
        /// </summary>
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return XtraMessageBox.Show(owner, text, caption, buttons, icon);
        }

        public static DialogResult Information(string message)
        {
            // The default caption starts with a space, so it differs from the other built-in
            // captions.
            return XtraMessageBox.Show(message, " 消息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

        }


        public static DialogResult Information(string message, string caption)
        {
            return XtraMessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        public static DialogResult Information(string message, string caption, MessageBoxButtons buttons)
        {
            return XtraMessageBox.Show(message, caption, buttons, MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// ShowMsgBox calls this for YesNoCancel and YesNo and passes the default button.
        /// </summary>
        public static DialogResult Information(string message, string caption, MessageBoxButtons buttons, MessageBoxDefaultButton defButton)
        {
            return XtraMessageBox.Show(message, caption, buttons, MessageBoxIcon.Asterisk, defButton);
        }

        /// <summary>
        /// With only an OK button, these one- and two-argument overloads cannot capture a real
        /// answer. Use the overloads that take buttons when the user must decide.
        /// </summary>
        public static DialogResult Question(string text)
        {
            // The default caption here is "疑问", unlike the "确认" caption that ShowMsg gives
            // MsgType.Question.
            return XtraMessageBox.Show(text, "疑问", MessageBoxButtons.OK, MessageBoxIcon.Question);
        }

        public static DialogResult Question(string text, string caption)
        {
            return XtraMessageBox.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Question);
        }

        public static DialogResult Question(string text, string caption, MessageBoxButtons buttons)
        {
            return XtraMessageBox.Show(text, caption, buttons, MessageBoxIcon.Question);
        }

        /// <summary>
        /// ShowMsgBox calls this for MsgType.Question.
        /// </summary>
        public static DialogResult Question(string text, string caption, MessageBoxButtons buttons, MessageBoxDefaultButton defButton)
        {
            return XtraMessageBox.Show(text, caption, buttons, MessageBoxIcon.Question, defButton);
        }

        public static DialogResult Warning(string text)
        {
            return XtraMessageBox.Show(text, "警告", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        public static DialogResult Warning(string text, string caption)
        {
            return XtraMessageBox.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        /// <summary>
        /// Only this Warning overload lets the caller choose the buttons, so only it can return
        /// something other than OK.
        /// </summary>
        public static DialogResult Warning(string text, string caption, MessageBoxButtons buttons)
        {
            return XtraMessageBox.Show(text, caption, buttons, MessageBoxIcon.Exclamation);
        }

        /// <summary>
        /// Hand is the stop/error icon. The Exception overloads are the only ones that use it.
        /// </summary>
        public static DialogResult Exception(string text)
        {
            // Every ShowMsg path for MsgType.Exception that has no owner ends here. Its "错误"
            // caption matches the one the owner overload uses.
            return XtraMessageBox.Show(text, "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        public static DialogResult Exception(string text, string caption)
        {
            return XtraMessageBox.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        /// <summary>
        /// Because it takes the buttons, this is the only Exception overload that can return a
        /// result other than OK. No ShowMsg path calls it.
        /// </summary>
        public static DialogResult Exception(string text, string caption, MessageBoxButtons buttons)
        {
            return XtraMessageBox.Show(text, caption, buttons, MessageBoxIcon.Hand);
        }
    }
}
