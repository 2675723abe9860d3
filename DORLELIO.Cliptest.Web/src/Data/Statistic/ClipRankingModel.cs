/*
 * One clip's ranking row, with sortable views of its coordinates and a per-test trigger average.
 */
namespace DORLELIO.Cliptest.Web.Data.Statistic
{
    public class ClipRankingModel
    {
        public string ClipAddress { get; set; }
        public string Board { get; set; }
        public int Led { get; set; }
        public string X { get; set; }
        public Base.DataTypes.SortableString XRaw => (Base.DataTypes.SortableString)X;
        public string Y { get; set; }
        public Base.DataTypes.SortableString YRaw => (Base.DataTypes.SortableString)Y;
        public int SumOfTriggerCount { get; set; }
        public int TestCount { get; set; }
        /// <summary>
        /// Example: 5 triggers over 4 tests give 1.25; a TestCount of 0 yields infinity or NaN.
        /// </summary>
        public double AvgTriggerCountPerTest => Math.Round((double)SumOfTriggerCount / TestCount, 2);
        /// <summary>
        /// Set by the caller, unlike the computed average above.
        /// </summary>
        public double AvgTriggerCountPerTestPercent { get; set; }
    }
}
