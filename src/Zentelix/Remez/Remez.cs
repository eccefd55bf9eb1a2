/*
 * Designs linear-phase FIR filters by the Remez exchange. SetGrid samples the bands on a dense
 * grid normalized by fs and divides out the factor fixed by symmetry and tap parity. Do then
 * repeatedly fits a polynomial in cos(2πf) through r trial extremal points by barycentric
 * interpolation, and moves those points to the peaks of the weighted error. Finally it turns the
 * polynomial into symmetric or antisymmetric taps. The grid arrays are instance fields rewritten
 * by each Do call, and H is replaced only when Do returns true.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zentelix.Remez
{
    /// <summary> Remezアルゴリズム </summary>
    public class Remez
    {

        private const double M_2PI_ = 2 * Math.PI;
        /// <summary>
        /// Grid points per extremal frequency; a denser grid places peaks more finely but costs
        /// more error evaluations per iteration.
        /// </summary>
        private const int GRIDDNS_ = 32;
        private const int MAX_ITERAT_ = 50;
        private readonly int    maxOrder_, maxTaps_, maxBand_;


        /// <param name="maxOrder">最大次数</param>
        /// <param name="maxBand">最大セグメント数</param>
        public Remez(int maxOrder, int maxBand)
        {
            maxOrder_ = maxOrder;
            maxTaps_ = maxOrder + 1;
            maxBand_ = maxBand;
        }
        public enum FType { passStop, diff, hilbert }

        /// <summary> 設計したフィルタ係数(Doが成功したときに書かれます) </summary>
        public double[] H;

        /// <summary> 密グリッドの周波数(fsで正規化)、所望値、重み、バンド番号 </summary>
        private double[] grid_, des_, wt_;
        private int[] band_;

        /// <summary>
        /// Remez交換法でnTaps個の係数をHへ、各バンドの偏差をdeviatへ求めます。
        /// 係数やバンドが多すぎるとき、MAX_ITERAT_回で収束しないときはfalseを返します。
        /// </summary>
        /// <param name="bands">各バンドの下限と上限[Hz]</param>
        /// <param name="dg">各バンドの利得</param>
        /// <param name="weight">各バンドの重み</param>
        public bool Do(int nTaps, int nBands, double[] bands, double[] dg, double[] weight, double[] deviat, FType type, double fs)
        {
            if (nTaps > maxTaps_ || nBands > maxBand_)
                return false;
            // Differentiator and Hilbert designs get antisymmetric taps, passStop symmetric ones;
            // e.g. nTaps=31 passStop gives nFcns=16 and r=17, while nTaps=31 hilbert gives
            // nFcns=15 and r=16.
            bool neg = type != FType.passStop, odd = nTaps % 2 == 1;
            // 余弦多項式の項数 nFcns と極値の数 r
            int nFcns = nTaps / 2 + (!neg && odd ? 1 : 0), r = nFcns + 1;
            SetGrid(nTaps, nFcns, nBands, bands, dg, weight, type, fs);
            int nGrid = grid_.Length;
            var cosGrid = grid_.Select(f => Math.Cos(M_2PI_ * f)).ToArray();
            var ext = new int[r];
            // Initial extrema are spread evenly over grid indices, so both grid ends start as
            // extrema; e.g. nGrid=321 and nFcns=10 give 0, 32, ..., 320.
            for (int k = 0; k < r; k++)
                ext[k] = k * (nGrid - 1) / nFcns;
            double[] x = new double[r], ad = new double[r], y = new double[r], err = new double[nGrid];
            double dev = 0;
            for (int iter = 0; ; iter++)
            {
                // Running out of iterations fails the design and leaves H unchanged.
                if (iter == MAX_ITERAT_)
                    return false;
                for (int k = 0; k < r; k++)
                    x[k] = cosGrid[ext[k]];
                double num = 0, den = 0;
                // The ad[k] are barycentric weights 1/∏2(x[k]−x[j]); the constant factor 2 cancels
                // because dev and Interpolate are both ratios of sums over ad.
                for (int k = 0; k < r; k++)
                {
                    ad[k] = 1;
                    for (int j = 0; j < r; j++)
                        if (j != k)
                            ad[k] *= 2 * (x[k] - x[j]);
                    ad[k] = 1 / ad[k];
                    num += ad[k] * des_[ext[k]];
                    den += (k % 2 == 0 ? 1 : -1) * ad[k] / wt_[ext[k]];
                }
                // 極値で重み付き誤差が ±dev と交互に並ぶ多項式の値
                dev = num / den;
                // y[k] is the value the polynomial must take at x[k] so that the weighted error
                // there is +dev, −dev, ... in turn.
                for (int k = 0; k < r; k++)
                    y[k] = des_[ext[k]] - (k % 2 == 0 ? 1 : -1) * dev / wt_[ext[k]];
                for (int i = 0; i < nGrid; i++)
                    err[i] = wt_[i] * (des_[i] - Interpolate(cosGrid[i], x, ad, y));

                // |dev|以上の極値を符号が交互になるように集め、多ければ両端の小さい方を捨てる
                var found = new List<int>();
                // A point is a peak if its error reaches |dev|, with 1e-9 relative slack for
                // rounding, and no neighbour in the same band is larger; neighbours across a band
                // edge are not compared, so band edges can qualify, and on a flat run the
                // rightmost point wins because the right-hand test uses >=.
                for (int i = 0; i < nGrid; i++)
                {
                    double s = Math.Sign(err[i]), v = s * err[i];
                    if (v < Math.Abs(dev) * (1 - 1e-9)
                        || i > 0 && band_[i - 1] == band_[i] && s * err[i - 1] > v
                        || i < nGrid - 1 && band_[i + 1] == band_[i] && s * err[i + 1] >= v)
                        continue;
                    // A peak with the same sign as the last kept one replaces it only if it is
                    // larger, so the kept peaks alternate in sign.
                    int last = found.Count - 1;
                    if (last < 0 || Math.Sign(err[found[last]]) != s)
                        found.Add(i);
                    else if (Math.Abs(err[found[last]]) < v)
                        found[last] = i;
                }
                while (found.Count > r)
                    found.RemoveAt(Math.Abs(err[found[0]]) < Math.Abs(err[found[found.Count - 1]]) ? 0 : found.Count - 1);
                // Fewer than r alternating peaks, or the same set as before, ends the exchange and
                // the current polynomial is used.
                if (found.Count < r || found.SequenceEqual(ext))
                    break;
                ext = found.ToArray();
            }

            // 多項式を等間隔に標本化して余弦級数の係数 a を求め、インパルス応答へ並べる
            int L = 2 * nFcns - 1;
            var p = new double[nFcns];
            // L = 2nFcns−1 evenly spaced samples recover nFcns cosine coefficients; the factor 2
            // for m>0 counts the mirrored sample L−m, e.g. nFcns=16 gives L=31.
            for (int m = 0; m < nFcns; m++)
                p[m] = (m == 0 ? 1 : 2) * Interpolate(Math.Cos(M_2PI_ * m / L), x, ad, y);
            // Two extra zero entries let the a[j+1] and a[j+2] lookups below run past nFcns−1.
            var a = new double[nFcns + 2];
            for (int k = 0; k < nFcns; k++)
            {
                for (int m = 0; m < nFcns; m++)
                    a[k] += p[m] * Math.Cos(M_2PI_ * k * m / L);
                a[k] *= (k == 0 ? 1.0 : 2.0) / L;
            }
            var h = new double[nTaps];
            for (int j = 0; j < nFcns; j++)
            {
                // For symmetric odd lengths each a[j] maps straight to a tap pair; the other types
                // combine neighbouring coefficients to multiply back the Q(f) factor divided out
                // in SetGrid.
                double g = (j == 0 ? 2 : 1) * a[j];
                if (neg || !odd)
                    g = (g + (neg ? -1 : 1) * a[j + (neg && odd ? 2 : 1)]) / 2;
                // Taps are written outward from the centre with a negated mirror for antisymmetric
                // filters; for antisymmetric odd lengths the centre tap stays 0.
                h[nFcns - 1 - j] = g / 2;
                h[nTaps - nFcns + j] = (neg ? -1 : 1) * g / 2;
            }
            // Since the weighted error is equiripple at |dev|, each band's deviation is |dev|
            // divided by its weight.
            for (int i = 0; i < nBands; i++)
                deviat[i] = Math.Abs(dev) / weight[i];
            H = h;
            return true;
        }

        /// <summary> 極値 x での値 y から重心型Lagrange補間で xf での値を求めます </summary>
        private static double Interpolate(double xf, double[] x, double[] ad, double[] y)
        {
            double num = 0, den = 0;
            for (int k = 0; k < x.Length; k++)
            {
                // A hit on a node returns y[k] directly, because c would divide by zero there.
                if (xf == x[k])
                    return y[k];
                double c = ad[k] / (xf - x[k]);
                num += c * y[k];
                den += c;
            }
            return num / den;
        }

        /// <summary>
        /// 極値1個あたりGRIDDNS_点の密グリッドを、バンド端を含めて作り、各点の所望値と重みを決めます。
        /// 型により応答が0に決まる周波数(反対称の0、対称偶数と反対称奇数のfs/2)は除きます。
        /// </summary>
        private void SetGrid(int nTaps, int nFcns, int nBands, double[] bands, double[] dg, double[] weight, FType type, double fs)
        {
            bool neg = type != FType.passStop, odd = nTaps % 2 == 1;
            // Step in normalized frequency; nFcns=10 gives 0.5/320 = 0.0015625, about GRIDDNS_
            // points per extremum over 0 to 0.5.
            double delf = 0.5 / (GRIDDNS_ * nFcns);
            var f = new List<double>();
            var b = new List<int>();
            for (int j = 0; j < nBands; j++)
            {
                double lo = bands[2 * j] / fs, up = bands[2 * j + 1] / fs;
                // Antisymmetric responses are 0 at f=0, so the first band starts one step above
                // it, where q is not zero.
                if (j == 0 && neg && lo < delf)
                    lo = delf;
                // k==0 forces at least one point even when lo equals up, and overwriting the last
                // point with up puts each band edge exactly on the grid.
                for (int k = 0; k == 0 || lo + k * delf <= up; k++)
                {
                    f.Add(lo + k * delf);
                    b.Add(j);
                }
                f[f.Count - 1] = up;
            }
            // Symmetric even and antisymmetric odd lengths force a zero at fs/2, where q would be
            // 0, so a last point within one step of it is dropped.
            if (neg == odd && f[f.Count - 1] > 0.5 - delf)
            {
                f.RemoveAt(f.Count - 1);
                b.RemoveAt(b.Count - 1);
            }
            grid_ = f.ToArray();
            band_ = b.ToArray();
            des_ = new double[grid_.Length];
            wt_ = new double[grid_.Length];
            bool diff = type == FType.diff;
            for (int i = 0; i < grid_.Length; i++)
            {
                int j = band_[i];
                // For diff the desired value rises with f, and a band with nonzero gain is
                // weighted by 1/f, making its error relative.
                des_[i] = diff ? dg[j] * grid_[i] : dg[j];
                wt_[i] = diff && dg[j] != 0 ? weight[j] / grid_[i] : weight[j];
                // 型で決まる因子 Q(f) を除いて余弦多項式の近似にする
                double q = neg ? Math.Sin(M_2PI_ * grid_[i] / (odd ? 1 : 2)) : odd ? 1 : Math.Cos(M_2PI_ * grid_[i] / 2);
                // Dividing des and multiplying wt by q leaves the weighted error unchanged while
                // the fitted function becomes a plain cosine polynomial.
                des_[i] /= q;
                wt_[i] *= q;
            }
        }
    }
}
