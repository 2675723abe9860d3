// Written for the build: Helper.IsConditionMatching, missing from the first commit; the AlbeRel interface (031) prints
// when a finished test matches its print conditions.
using DORLELIO.Cliptest.Base.DataTypes.Enums;

namespace DORLELIO.Cliptest.Base.Misc
{
    public static partial class Helper
    {
        public static bool IsConditionMatching(TestType type, TestResult result, TestReportConditions conditions)
        {
            bool passed = result == TestResult.IO;
            var byType = type == TestType.EmptyTest
                ? (passed ? TestReportConditions.EmptytestPassed : TestReportConditions.EmptytestFailed)
                : (passed ? TestReportConditions.CliptestPassed : TestReportConditions.CliptestFailed);
            var byResult = passed ? TestReportConditions.CapacityResultOK : TestReportConditions.CapacityResultFail;
            return (conditions & (byType | byResult | TestReportConditions.ShowAll)) != 0;
        }
    }
}
