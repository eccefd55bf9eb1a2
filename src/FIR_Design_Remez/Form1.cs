/*
 * Builds a window of labels and text boxes at fixed positions, reads an FIR specification from it
 * and passes it to one reused Remez instance. Leaving the band count box enables the band rows in
 * use and disables the rest. The design button checks the order, sampling frequency and band
 * count, then each used band row in turn, and stops at the first bad value. On success it lists
 * remez_.H and writes each band's deviation into that row's read-only fifth box.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Zentelix.Remez;
using Zentelix.WindowsApplication;

namespace FIR_Design_Remez
{
    /// <summary> 入力した仕様からRemezアルゴリズムでFIRフィルタを設計する画面 </summary>
    public class Form1 : Form
    {
        /// <summary>
        /// These limits drive both the input checks and the capacities of the Remez instance, which
        /// is created once and reused for every design.
        /// </summary>
        private const int MAX_ORDER_ = 200, MAX_BAND_ = 5;
        private readonly Remez remez_ = new Remez(MAX_ORDER_, MAX_BAND_);
        /// <summary>
        /// Item order matters: Design casts SelectedIndex straight to Remez.FType, so the items
        /// must follow the enum's values.
        /// </summary>
        internal readonly ComboBox type_;
        internal readonly TextBox order_, fs_, nBands_, coef_;
        /// <summary> バンドごとの 下限、上限、利得、重み、偏差 </summary>
        internal readonly TextBox[][] rows_ = new TextBox[MAX_BAND_][];
        internal readonly Button design_;

        public Form1()
        {
            Text = "FIRフィルタ設計 (Remez)";
            ClientSize = new Size(560, 520);
            AddLabel("種類", 10, 13);
            type_ = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(130, 10), Width = 160 };
            type_.Items.AddRange(new object[] { "通過/阻止域", "微分器", "ヒルベルト変換器" });
            type_.SelectedIndex = 0;
            Controls.Add(type_);
            AddLabel("次数", 10, 48);
            order_ = AddBox(130, 45);
            AddLabel("サンプリング周波数", 10, 78);
            fs_ = AddBox(130, 75);
            AddLabel("バンド数", 10, 108);
            nBands_ = AddBox(130, 105);
            // Rows change only when focus leaves this box, so until then all five stay enabled;
            // Design reads the count from the box, not from which rows are enabled.
            nBands_.Leave += (s, e) => SetRows();
            var head = new[] { "下限[Hz]", "上限[Hz]", "利得", "重み", "偏差" };
            for (int j = 0; j < head.Length; j++)
                AddLabel(head[j], 60 + 100 * j, 140);
            // Each band row sits 28 pixels below the previous one, and column j lines up under
            // heading j; the fifth column is read-only because Design fills it.
            for (int i = 0; i < MAX_BAND_; i++)
            {
                AddLabel("バンド" + (i + 1), 10, 163 + 28 * i);
                rows_[i] = new TextBox[head.Length];
                for (int j = 0; j < head.Length; j++)
                    rows_[i][j] = AddBox(60 + 100 * j, 160 + 28 * i);
                rows_[i][4].ReadOnly = true;
            }
            design_ = new Button { Text = "設計", Location = new Point(10, 310) };
            design_.Click += (s, e) => Design();
            Controls.Add(design_);
            coef_ = AddBox(10, 345);
            coef_.Multiline = coef_.ReadOnly = true;
            coef_.ScrollBars = ScrollBars.Vertical;
            coef_.Size = new Size(540, 165);
            EnterToTab.Set(this);
            FormCloseConfirm.Set(this);
        }

        private void AddLabel(string text, int x, int y)
        {
            Controls.Add(new Label { Text = text, Location = new Point(x, y), AutoSize = true });
        }

        private TextBox AddBox(int x, int y)
        {
            var box = new TextBox { Location = new Point(x, y), Width = 95 };
            Controls.Add(box);
            return box;
        }

        private bool ReadBands(out int n)
        {
            // Accepts 1 to MAX_BAND_; when this fails n must not be used, and both callers stop.
            return nBands_.ToInt(out n, x => 1 <= x && x <= MAX_BAND_, "バンド数は1から" + MAX_BAND_ + "までです。");
        }

        /// <summary> バンド数を超える行を無効にします </summary>
        private void SetRows()
        {
            int n;
            // An invalid count leaves the rows as they were.
            if (ReadBands(out n))
                for (int i = 0; i < MAX_BAND_; i++)
                    if (i < n)
                        CommonProc.Enable(rows_[i]);
                    else
                        CommonProc.Disable(rows_[i]);
        }

        /// <summary> 入力を読んで設計し、係数と偏差を表示します。不正な入力があればそこで止めます </summary>
        private void Design()
        {
            int order, n;
            double fs;
            if (!order_.ToInt(out order, x => 1 <= x && x <= MAX_ORDER_, "次数は1から" + MAX_ORDER_ + "までです。")
                || !fs_.ToDouble(out fs, x => 0 < x, "サンプリング周波数は正の値です。")
                || !ReadBands(out n))
                return;
            // bands holds the edges flat, lower then upper, so band i uses indexes 2i and 2i+1;
            // the other arrays have one entry per band, and Remez fills deviat.
            var bands = new double[2 * n];
            double[] dg = new double[n], weight = new double[n], deviat = new double[n];
            for (int i = 0; i < n; i++)
            {
                // k % 2 picks column 0 for a lower edge and 1 for an upper edge. Each edge must
                // lie in 0..fs/2 and be greater than the edge read just before it, so edges rise
                // strictly across all bands: with fs 48000, edges 0, 9600, 12000, 24000 pass, but
                // a second band starting at 9600 fails.
                for (int k = 2 * i; k < 2 * i + 2; k++)
                    if (!rows_[i][k % 2].ToDouble(out bands[k], x => 0 <= x && x <= fs / 2 && (k == 0 || bands[k - 1] < x)
                        , "周波数は0からfs/2までで、前の周波数より大きくします。"))
                        return;
                // The gain has no range check; the weight must be positive.
                if (!rows_[i][2].ToDouble(out dg[i])
                    || !rows_[i][3].ToDouble(out weight[i], x => 0 < x, "重みは正の値です。"))
                    return;
            }
            // Remez takes the tap count, which is the order plus one.
            if (!remez_.Do(order + 1, n, bands, dg, weight, deviat, (Remez.FType)type_.SelectedIndex, fs))
            {
                MessageBox.Show("設計に失敗しました。", "設計エラー");
                return;
            }
            // One line per coefficient, so order 30 gives 31 lines.
            coef_.Text = string.Join(Environment.NewLine, remez_.H);
            // Only the first n deviation boxes are written; rows past the band count keep their
            // old text.
            for (int i = 0; i < n; i++)
                rows_[i][4].Text = deviat[i].ToString();
        }
    }
}
