/*
 * Per-board Io and Nio counts, with a derived total and Nio percentage.
 */
using DORLELIO.Cliptest.Base.DataTypes;

namespace DORLELIO.Cliptest.Web.Data.Statistic
{
    public class ChartModel
    {
        public string Board { get; set; }
        public int IoCount { get; set; }
        public int NioCount { get; set; }
        public int TotalCount => IoCount + NioCount;
        /// <summary>
        /// Example: Io 7 and Nio 3 give 30.0; with both counts zero the result is NaN.
        /// </summary>
        public double NioPercent => Math.Round(100.0 * NioCount / TotalCount, 1);
    }
}
