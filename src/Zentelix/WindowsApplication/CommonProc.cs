/*
 * Applies an action to several WinForms controls at once. Enable, Disable and DoEnabled all route
 * through Do, which turns an InvalidCastException into a dialog offering to exit the process.
 */
using System.Windows.Forms;

using System;

namespace Zentelix.WindowsApplication
{
    /// <summary> フォーム、画面の共通処理 </summary>
    public static class CommonProc
    {
        /// <summary> Enabledにします </summary>
        public static void Enable(params Control[] c)
        {
            Do( x => x.Enabled = true, c);
        }

        /// <summary>  Disabledにします </summary>
        public static void Disable(params Control[] c)
        {
            Do(x => x.Enabled = false, c);
        }


        /// <summary> Enable状態にのみオペレーションを実施 </summary>
        /// <param name="myAction">実施の異な処理</param>
        public static void DoEnabled(Action<Control> myAction, params Control[] c)
        {
            // Each enabled control goes to Do separately, so a failure on one does not skip the
            // rest.
            foreach (var cc in c)
                if( cc.Enabled)
                    Do(myAction, cc);
        }


        /// <summary> 例外処理で強制終了の時があるので、その場合は問答無用で終了。場合によってはこれを修正する。 </summary>
        public static void Do(Action<Control> myAction, params Control[] c)
        {
            // The loop sits inside the try, so after an InvalidCastException the remaining
            // controls are skipped even if the user declines to exit; other exceptions propagate.
            try
            {
                foreach (var cc in c)
                    myAction(cc);
            }
            catch (InvalidCastException e)
            {
                var Result = MessageBox.Show(e.Message + "\n\n強制終了しますか？", "Do メソッドでエラーが発生。"
                                , MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
                if (Result == DialogResult.Yes)
                    Environment.Exit(0);
            }
        }
    }
}
