/*
 * Carries a workplace name, an index, a test type and an export statistic, which can be set
 * through properties or through the three-argument constructor.
 */
using System;

namespace DORLELIO.Cliptest.Base.DataTypes.Entities
{
    public class TestSerieInformation
    {
        public string Workplace { get; set; }
        public int Index { get; set; }
        public Enums.TestType TestType { get; set; }
        public XMLExport.ExportTest Statistic { get; set; }

        public TestSerieInformation()
        {
        }

        /// <summary>
        /// Sets only three values; Statistic stays null until it is assigned.
        /// </summary>
        public TestSerieInformation(int index, string workplace, Enums.TestType testType)
        {
            Index = index;
            Workplace = workplace;
            TestType = testType;
        }
    }
}
