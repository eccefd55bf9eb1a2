/*
 * Drives Form1 through its controls with a two-band low-pass specification and checks the
 * coefficient list, the deviation boxes, an early stop on bad input and the row enabling done on
 * leaving the band count box.
 */
using System.Windows.Forms;
using Xunit;

namespace FIR_Design_Remez.Tests
{
    public class Form1Tests
    {
        private static Form1 Open(string order)
        {
            var form = new Form1();
            // The form is shown so that Focus can move between boxes and Leave fires.
            form.Show();
            form.order_.Text = order;
            form.fs_.Text = "48000";
            form.nBands_.Text = "2";
            // This is a row-major table of four columns per band (lower, upper, gain, weight), so
            // k / 4 is the band and k % 4 the column: band 1 passes 0 to 9600 Hz at gain 1, and
            // band 2 stops 12000 to 24000 Hz at gain 0.
            string[] values = { "0", "9600", "1", "1", "12000", "24000", "0", "1" };
            for (int k = 0; k < values.Length; k++)
                form.rows_[k / 4][k % 4].Text = values[k];
            return form;
        }

        [Fact]
        public void Design_ShowsCoefficientsAndDeviations()
        {
            var form = Open("30");
            form.design_.PerformClick();
            Assert.Equal(31, form.coef_.Lines.Length);
            Assert.True(double.Parse(form.rows_[1][4].Text) > 0);
            // Row 3 is past the two bands, so its deviation stays empty.
            Assert.Equal("", form.rows_[2][4].Text);
        }

        [Fact]
        public void Design_StopsAtEmptyOrder()
        {
            var form = Open("");
            // This is armed before the click because the failing order read opens a modal window.
            Dialog.Answer(DialogResult.OK);
            form.design_.PerformClick();
            Assert.Equal("入力エラー!", Dialog.Caption);
            Assert.Equal("", form.coef_.Text + form.rows_[0][4].Text);
        }

        [Fact]
        public void LeavingBandCount_EnablesUsedRowsOnly()
        {
            var form = Open("30");
            // Moving focus into and then out of the band count box raises Leave, which runs
            // SetRows.
            form.nBands_.Focus();
            form.order_.Focus();
            Assert.True(form.rows_[1][0].Enabled);
            Assert.False(form.rows_[2][0].Enabled || form.rows_[4][3].Enabled);
            form.nBands_.Text = "3";
            form.nBands_.Focus();
            form.order_.Focus();
            Assert.True(form.rows_[2][0].Enabled);
        }
    }
}
