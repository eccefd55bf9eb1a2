/*
 * Makes Enter move focus like Tab: KeyPreview lets the form's handler see the key first,
 * Shift+Enter moves backwards, and marking it handled keeps Enter from the control.
 */
using System.Windows.Forms;

namespace Zentelix.WindowsApplication
{
    /// <summary> TextBoxでのEnterキーをTabキーへ割り当てて見かけ上のViewを改善 </summary>
    public static class EnterToTab
    {
        /// <summary> EnterをTabに置き換えて、見かけの挙動を改善 </summary>
        public static void Set(Form form)
        {
            form.KeyPreview = true;
            form.KeyPress += (s, e) =>
                {
                    if(e.KeyChar != '\r') return;
                    form.SelectNextControl(form.ActiveControl
                        , Control.ModifierKeys != Keys.Shift, true, true, true);
                    e.Handled = true;
                 };
        }

    }
}
