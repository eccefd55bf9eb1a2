/*
 * Asks for confirmation whenever a registered form is closing, cancelling the close on No and
 * running the stored action on Yes.
 */
using System.Windows.Forms;

using System;

namespace Zentelix.WindowsApplication
{
    /// <summary> 閉じるボタンを押したときに確認ダイアログ表示する </summary>
    public static class FormCloseConfirm
    {
        /// <summary>
        /// These fields are shared by every form passed to Set, so the latest call's text, caption
        /// and action apply to all of them.
        /// </summary>
        static private string text_,         caption_;
        static private Action myAction_;

        public static void Set(Form aForm, string text = null
            , string caption = null, Action myAction = null)
        {
            aForm.FormClosing += new FormClosingEventHandler(Close);
            text_ = (text != null) ? text : "終了しますか？";
            caption_ = (caption != null) ? caption : "終了確認";
            myAction_ = (myAction != null) ? myAction : () => { };
        }
        static private void Close(object sender, FormClosingEventArgs e)
        {
            DialogResult DR = MessageBox.Show(text_, caption_, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
            if (DR == DialogResult.No)
                e.Cancel = true;
            else
                myAction_();
        }
    }
}
