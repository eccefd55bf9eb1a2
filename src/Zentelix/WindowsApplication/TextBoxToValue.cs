/*
 * Extension methods parse a TextBox's text into int, float, double or Complex and check it with an
 * optional predicate. On a parse or check failure, ErrorMessage shows a dialog and selects all the
 * text so the user can retype it, and the method returns false.
 */
using System.Windows.Forms;

using System;
using System.Numerics;

namespace Zentelix.WindowsApplication
{
    /// <summary> TextBoxの文字を内部変数へ反映する拡張メソッド集 </summary>
    public static class TextBoxToValue
    {
        /// <summary> 正しい文字列ならIntへ変換する拡張メソッド </summary>
        public static bool ToInt(this TextBox tBox, out int x
            , Func<int, bool> Condition = null, string str = "")
        {
            // A null Condition accepts any parsed value; if Condition rejects the value, x still
            // holds it and str, which is empty by default, is shown.
            if (!int.TryParse(tBox.Text, out x) )
                return ErrorMessage(tBox, "不正な文字列です。");
            else if (Condition == null || Condition(x))
                return true;
            else
                return ErrorMessage(tBox, str);
        }

        /// <summary>正しい文字列ならFloatへ変換する拡張メソッド </summary>
        public static bool ToFloat(this TextBox tBox, out float x
            , Func<float, bool> Condition = null, string str = "")
        {
            if (!float.TryParse(tBox.Text, out x))
                return ErrorMessage(tBox, "不正な文字列です。");
            else if (Condition == null || Condition(x))
                return true;
            else
                return ErrorMessage(tBox, str);
        }


        /// <summary>正しい文字列ならDoubleへ変換する拡張メソッド </summary>
        public static bool ToDouble(this TextBox tBox, out double x
            , Func<double, bool> Condition = null, string str = "")
        {
            if (!double.TryParse(tBox.Text, out x))
                return ErrorMessage(tBox, "不正な文字列です。");
            else if (Condition == null || Condition(x))
                return true;
            else
                return ErrorMessage(tBox, str);
        }

        /// <summary> 複素数へ変換する拡張メソッド 虚数部分は省略可能 </summary>
        public static bool ToComplex(this TextBox tBox, out Complex x,
            Func<Complex, bool> Condition = null, string str = "")
        {
            // x must be assigned before any early return because it is an out parameter.
            x = 0;
            // The text is split at commas: "1.5" gives 1.5+0i, "1,2" gives 1+2i, and three or more
            // parts fail; empty text yields one empty part, which fails to parse.
            var ss = tBox.Text.Split(new char[] { ',' });
            if (2 < ss.Length)
                return ErrorMessage(tBox, "不正な文字列です。");

            // dd starts at zero so the imaginary part stays 0 when only one part is given.
            var dd = new double[2] { 0, 0 };
            for (int i = 0; i < ss.Length; i++ )
                if (!double.TryParse(ss[i], out dd[i]) )
                    return ErrorMessage(tBox, "不正な文字列です。");
            
            x = new Complex(dd[0], dd[1]);

            if (Condition == null || Condition(x))
                return true;
            else
                return ErrorMessage(tBox, str);
        }

        private static bool ErrorMessage(TextBox aTextBox, string msg = "不正な文字列です。")
        {
            System.Windows.Forms.MessageBox.Show(msg, "入力エラー!");
            aTextBox.Select();
            aTextBox.SelectAll();
            return false;
        }
    }
}
