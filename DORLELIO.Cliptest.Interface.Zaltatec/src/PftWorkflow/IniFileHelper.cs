using System;
using System.Collections.Generic;
using System.IO;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;

namespace DORLELIO.Cliptest.Interface.ZALTATEC.PftWorkflow
{
    /// <summary>
    /// One "[Name]" section of an INI file: its position in the file and its "KEY=value" lines.
    /// </summary>
    public class IniFileSection
    {
        public string Name { get; set; }
        public int Order { get; set; }
        public IReadOnlyDictionary<string, string> Parameters { get; set; } = new Dictionary<string, string>();
    }

    /// <summary>
    /// Reads INI files: sections in file order, keys trimmed, ';' and '#' lines are comments, lines before the first
    /// section and lines without '=' are skipped; a later key of the same name wins.
    /// </summary>
    public static class IniFileHelper
    {
        public static bool TryParse(string path, out IEnumerable<IniFileSection> sections)
        {
            var result = new List<IniFileSection>();
            sections = result;
            try
            {
                Dictionary<string, string> parameters = null;
                foreach (var rawLine in File.ReadAllLines(path))
                {
                    var line = rawLine.Trim();
                    if (line.StartsWith("[") && line.EndsWith("]"))
                    {
                        parameters = new Dictionary<string, string>();
                        result.Add(new IniFileSection { Name = line.Substring(1, line.Length - 2).Trim(), Order = result.Count, Parameters = parameters });
                        continue;
                    }
                    var separator = line.IndexOf('=');
                    if (parameters != null && separator > 0 && !line.StartsWith(";") && !line.StartsWith("#"))
                    {
                        parameters[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, $"Failed to read ini file {path}: {ex.Message}", LogDestination.File);
                return false;
            }
        }
    }
}
