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
            Complex c;
            Assert.True(new TextBox { Text = "12" }.ToInt(out i, x => x > 0));
            Assert.True(new TextBox { Text = "1.5" }.ToFloat(out f));
            Assert.True(new TextBox { Text = "2.5" }.ToDouble(out d));
            Assert.Equal(new object[] { 12, 1.5f, 2.5 }, new object[] { i, f, d });
            Assert.True(new TextBox { Text = "1,2" }.ToComplex(out c));
            Assert.Equal(new Complex(1, 2), c);
            Assert.True(new TextBox { Text = "3" }.ToComplex(out c));
            Assert.Equal(new Complex(3, 0), c);
        }

        [Fact]
        public void TextBoxToValue_RejectsAndSelects()
        {
            int i;
            double d;
            Complex c;
            var boxes = new[] { new TextBox { Text = "abc" }, new TextBox { Text = "-1" }, new TextBox { Text = "1,2,3" } };
            Func<TextBox, bool>[] reads = { b => b.ToInt(out i), b => b.ToDouble(out d, x => x > 0, "正"), b => b.ToComplex(out c) };
            for (int k = 0; k < boxes.Length; k++)
            {
                Dialog.Answer(DialogResult.OK);
                Assert.False(reads[k](boxes[k]));
                Assert.Equal("入力エラー!", Dialog.Caption);
                Assert.Equal(boxes[k].Text.Length, boxes[k].SelectionLength);
            }
        }

        [Fact]
        public void CommonProc_EnablesDisablesAndCatchesCasts()
        {
            var a = new TextBox();
            var b = new TextBox();
            CommonProc.Disable(a, b);
            Assert.False(a.Enabled || b.Enabled);
            CommonProc.Enable(a);
            CommonProc.DoEnabled(x => x.Text = "done", a, b);
            Assert.Equal(new[] { "done", "" }, new[] { a.Text, b.Text });

            Dialog.Answer(DialogResult.No);
            CommonProc.Do(x => { throw new InvalidCastException("cast"); }, a);
            Assert.Equal("Do メソッドでエラーが発生。", Dialog.Caption);
            Assert.Throws<ArgumentException>(() => CommonProc.Do(x => { throw new ArgumentException(); }, a));
        }

        [Fact]
        public void EnterToTab_MovesFocusToNextControl()
        {
            using (var form = new KeyForm())
            {
                var a = new TextBox();
                var b = new TextBox { Top = 30 };
                form.Controls.AddRange(new Control[] { a, b });
                EnterToTab.Set(form);
                form.Show();
                a.Focus();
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
