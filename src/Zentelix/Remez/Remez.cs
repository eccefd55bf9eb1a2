namespace Zentelix.Remez
{
    /// <summary> Remezアルゴリズム </summary>
    public class Remez
    {

        private const double M_2PI_ = 6.283185307179586; // 2PI
        private const int GRIDDNS_ = 32;
        private const int MAX_ITERAT_ = 50;
        /// <summary>
        /// Set once in the constructor; taps are always one more than the order.
        /// </summary>
        private readonly int    maxOrder_, maxTaps_, maxBand_;


        /// <param name="maxOrder">最大次数</param>
        /// <param name="maxBand">最大セグメント数</param>
        public Remez(int maxOrder, int maxBand)
        {
            // With a maximum order of 10 this allows 11 taps.
            maxOrder_ = maxOrder;
            maxTaps_ = maxOrder + 1;
            maxBand_ = maxBand;
        }
        public enum FType { passStop, diff, hilbert }

        /// <summary>
        /// Always returns true without touching its arguments.
        /// </summary>
        public bool Do(int nTaps, int nBands, double[] bands, double[] dg, double[] weight, double[] deviat, FType type, double fs)
        {
            return true;
        }

        private void SetGrid()
        {
            System.Windows.Forms.MessageBox.Show("");
        }
    }
}
