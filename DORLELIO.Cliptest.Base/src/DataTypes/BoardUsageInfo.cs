/*
 * Holds a board name, how often it was used and when it was last used.
 */
using System;

#pragma warning disable CS8618,CS8602
namespace DORLELIO.Cliptest.Base.DataTypes
{
    public class BoardUsageInfo
    {
        public string Name { get; set; }
        public int UsageCount { get; set; }
        public DateTime LastUsage { get; set; }
    }
}
