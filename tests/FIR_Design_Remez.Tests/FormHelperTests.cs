/*
 * Exercises the helper library one feature per test: text box conversions and their rejections,
 * enabling and guarded actions on controls, Enter moving focus, and the close confirmation. Every
 * rejection or confirmation opens a modal window, so each is preceded by Dialog.Answer.
 */
using System;
using System.Numerics;
using System.Windows.Forms;
using Xunit;
using Zentelix.WindowsApplication;

namespace FIR_Design_Remez.Tests
{
    public class FormHelperTests
    {
        [Fact]
        public void TextBoxToValue_ConvertsGoodText()
        {
            int i;
            float f;
            double d;
            Complex c, r;
            // The single & makes every conversion run even if an earlier one fails. "1,2" reads as
            // real and imaginary parts, and "3" as a purely real value.
            Assert.True(Box("12").ToInt(out i, x => x > 0) & Box("1.5").ToFloat(out f) & Box("2.5").ToDouble(out d)
                & Box("1,2").ToComplex(out c) & Box("3").ToComplex(out r));
            // The values are compared boxed, element by element, so each must match in both type
            // and value, such as int 12 and float 1.5f.
            Assert.Equal(new object[] { 12, 1.5f, 2.5, new Complex(1, 2), new Complex(3, 0) }, new object[] { i, f, d, c, r });
        }

        [Fact]
        public void TextBoxToValue_RejectsAndSelects()
        {
            int i;
            double d;
            Complex c;
            // Each reader pairs with the box at the same index: text that is no integer, a value
            // the positive check rejects, and three parts for a complex number.
            var reads = new Func<TextBox, bool>[] { b => b.ToInt(out i), b => b.ToDouble(out d, x => x > 0), b => b.ToComplex(out c) };
            var boxes = new[] { Box("abc"), Box("-1"), Box("1,2,3") };
            for (int k = 0; k < boxes.Length; k++)
            {
                Dialog.Answer(DialogResult.OK);
                Assert.False(reads[k](boxes[k]));
                Assert.Equal("入力エラー!", Dialog.Caption);
                // A rejected box has its whole text selected.
                Assert.Equal(boxes[k].Text.Length, boxes[k].SelectionLength);
            }
        }

        private static TextBox Box(string text)
        {
            return new TextBox { Text = text };
        }

        [Fact]
        public void CommonProc_EnablesDisablesAndCatchesCasts()
        {
            var a = new TextBox();
            var b = new TextBox();
            CommonProc.Disable(a, b);
            Assert.False(a.Enabled || b.Enabled);
            CommonProc.Enable(a);
            // Only a, the enabled box, receives the action.
            CommonProc.DoEnabled(x => x.Text = "done", a, b);
            Assert.Equal(new[] { "done", "" }, new[] { a.Text, b.Text });

            // An InvalidCastException from the action is reported in a window, answered No here,
            // and not rethrown; an ArgumentException passes out to the caller.
            Dialog.Answer(DialogResult.No);
            CommonProc.Do(x => { throw new InvalidCastException("cast"); }, a);
            Assert.Equal("Do メソッドでエラーが発生。", Dialog.Caption);
            Assert.Throws<ArgumentException>(() => CommonProc.Do(x => { throw new ArgumentException(); }, a));
        }

        [Fact]
        public void EnterToTab_MovesFocusToNextControl()
        {
            // KeyForm exposes the protected OnKeyPress so a key can be fed in without real input.
            using (var form = new KeyForm())
            {
                var a = new TextBox();
                var b = new TextBox { Top = 30 };
                form.Controls.AddRange(new Control[] { a, b });
                EnterToTab.Set(form);
                form.Show();
                a.Focus();
                // '\r' is the Enter character; the press must be marked handled and focus must
                // move from a to b.
                var e = new KeyPressEventArgs('\r');
                form.Press(e);
                Assert.True(e.Handled);
                Assert.Same(b, form.ActiveControl);
            }
        }

        [Fact]
        public void FormCloseConfirm_NoCancelsYesCloses()
        {
            bool ran = false;
            var form = new Form();
            FormCloseConfirm.Set(form, myAction: () => ran = true);
            form.Show();
            // No keeps the form open and skips the action. Yes lets it close, which disposes this
            // modeless form, and runs the action.
            Dialog.Answer(DialogResult.No);
            form.Close();
            Assert.False(form.IsDisposed || ran);
            Dialog.Answer(DialogResult.Yes);
            form.Close();
            Assert.True(form.IsDisposed && ran);
        }

        private class KeyForm : Form
        {
            public void Press(KeyPressEventArgs e)
            {
                OnKeyPress(e);
            }
        }
    }
}
