/*
 * Imports a delimited master-data text file in one of two forms. The board overload matches each
 * line to a clip of the given boards by title, LED and KSK type, then writes X and Y onto that
 * clip. The module overload parses name and address pairs into modules and passes them to
 * MSSQLHelper.ReplaceModules. Both read the file in order, drop lines that start with the comment
 * token, then process the remaining lines in parallel, each with its own ImportedInformation
 * gathered in a ConcurrentBag. A missing file or any other read failure is logged and returns a
 * result with no import details.
 */
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace DORLELIO.Cliptest.Base.Misc.MasterDataReader
{
    public static partial class MasterDataReader
    {
        /// <summary>
        /// Changes are written directly onto the Clip objects of the passed boards, so they remain
        /// even if a later line fails. The result holds one ImportedInformation per non-comment
        /// line.
        /// </summary>
        public static MasterDataImportResult ReadMasterData(IEnumerable<Board> boards, string path, string clipCommentChars,
                                                            string splitString)
        {
            var result = new MasterDataImportResult();
            // Only the first comma-separated entry is used, so "#,//" gives "#".
            var commentToken = clipCommentChars.Split(',')[0];
            var lines = new List<string>();
            int currentLine = 0;
            // Any splitString containing a comma selects comma splitting; anything else, such as
            // ";", selects a single space.
            string[] separators = splitString.Contains(",", StringComparison.Ordinal) ? new string[] { "," } : new string[] { " " };
            var importedInfos = new ConcurrentBag<ImportedInformation>();

            Logger.Log(LogLevels.Info, CultureInfo.CurrentCulture, Resources.Strings.Culture.PathToMasterFile, path);

            try
            {
                // ReadLines streams lazily, so a missing file throws once enumeration starts,
                // inside this try.
                foreach (string l in File.ReadLines(path))
                {
                    currentLine++;
                    if (l.StartsWith(commentToken))
                    {
                        continue;
                    }

                    lines.Add(l);
                }

                // index is the zero-based position in the kept lines, so index + 1 counts
                // non-comment lines rather than file lines: after one leading comment, the second
                // file line is reported as 1.
                Parallel.ForEach(lines, (line, state, index) =>
                {
                    var importedInfo = new ImportedInformation(Strings.UncategorizedSuccess);
                    if (line.StartsWith(commentToken))
                        return;
                    // The info is registered before validation so that rejected lines are also
                    // reported in the result.
                    importedInfos.Add(importedInfo);

                    // Empty fields are kept, so "B1,,5,a,b" yields an empty kskType, which selects
                    // clips without a KSK type below.
                    string[] split = line.Split(separators, StringSplitOptions.None);

                    Board? brd = null;
                    try
                    {
                        // Five fields are needed, in order: title, KSK type, LED, X, Y. Any
                        // further fields are ignored.
                        if (split.Length < 5)
                        {
                            var text = $"{path}: Could not import {index + 1} -> Not enough Properties!";
                            importedInfo.IncrementCount(text);
                            Logger.Log(LogLevels.Warn, text, LogDestination.Backend);
                            return;
                        }

                        string boardTitle = split[0];
                        string kskType = split[1];
                        string led = split[2];
                        // X and Y are upper-cased with the current culture before they are
                        // compared and stored.
                        string x = split[3].ToUpper();
                        string y = split[4].ToUpper();


                        if (string.IsNullOrEmpty(boardTitle))
                        {
                            var text = $"{path}: Could not import {index + 1} -> Property {nameof(boardTitle)} empty!";
                            importedInfo.IncrementCount(text);
                            Logger.Log(LogLevels.Warn, text, LogDestination.Backend);
                            return;
                        }

                        //Do not iterate over all if boardTitle isn't changed
                        if (brd == null)
                            brd = boards.FirstOrDefault(brd => brd.Title.Equals(boardTitle, StringComparison.InvariantCultureIgnoreCase));
                        else if (!brd.Title.Equals(boardTitle))
                            brd = boards.FirstOrDefault(brd => brd.Title.Equals(boardTitle, StringComparison.InvariantCultureIgnoreCase));


                        // Titles match case-insensitively with the invariant culture, and the
                        // first board wins when titles repeat.
                        if (brd == null)
                        {
                            var text = $"{path}: Could not import {index + 1} -> No board found for title {boardTitle}";
                            importedInfo.IncrementCount(text);
                            Logger.Log(LogLevels.Warn, text, LogDestination.Backend);
                            return;
                        }



                        if (brd.Clips.Any())
                        {
                            //Try to find Clip with LED
                            IEnumerable<Clip> clipsWithLED = brd.Clips.Where(clp => clp.LED == int.Parse(led));
                            // The LED filter calls int.Parse as it is enumerated here, so a
                            // non-numeric LED throws a FormatException that the catch below logs
                            // as an error, without any count for the line.
                            if (!clipsWithLED.Any())
                            {
                                var text = $"{path}: Could not import {index + 1} -> Board {boardTitle}: No Clip with LED {led} found";
                                importedInfo.IncrementCount(text);
                                Logger.Log(LogLevels.Warn, text, LogDestination.Backend);
                                return;
                            }

                            //Try to find Clip with LED and kskType
                            IEnumerable<Clip> filteredClips = string.IsNullOrEmpty(kskType) ? clipsWithLED.Where(c => c.KSKType is null)
                                                                                             : clipsWithLED.Where(c => c.KSKType != null && c.KSKType.Name.Equals(kskType, StringComparison.InvariantCultureIgnoreCase));
                            // An empty kskType matches only clips whose KSKType is null; otherwise
                            // the type name must match case-insensitively.
                            if (!filteredClips.Any())
                            {
                                var text = $"{path}: Could not import {index + 1} -> No Clip with {nameof(led)}: {led} and KSK Type {kskType} found in Board {boardTitle}";
                                importedInfo.IncrementCount(text);
                                Logger.Log(LogLevels.Warn, text, LogDestination.Backend);
                                return;
                            }

                            // Every matching clip is processed, so one line can add several
                            // imports.
                            foreach (var crs in filteredClips)
                            {
                                // A clip counts as changed when its stored value is null and the
                                // new one non-empty, or when the two differ ordinally; stored null
                                // with incoming "" leaves it unchanged.
                                if ((crs.X == null ? !string.IsNullOrEmpty(x) : !crs.X.Equals(x)) ||
                                    (crs.Y == null ? !string.IsNullOrEmpty(y) : !crs.Y.Equals(y)))
                                {
                                    crs.X = x;
                                    crs.Y = y;
                                    importedInfo.IncrementImported();
                                }
                                else
                                {
                                    // Clips whose values already match are counted without a
                                    // message.
                                    importedInfo.IncrementCount(null);
                                }
                            }
                        }
                        else
                        {
                            var text = $"{path}: Could not import {index + 1} -> Board {boardTitle} contains no Clips";
                            importedInfo.IncrementCount(text);
                            Logger.Log(LogLevels.Warn, text, LogDestination.Backend);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any other per-line failure is logged and the loop moves on to the
                        // remaining lines.
                        Logger.Log(LogLevels.Error, ex, LogDestination.Backend);
                    }
                });
            }
            catch (FileNotFoundException ex)
            {
                // Returning here skips the AddRange below, so the result carries no import
                // details.
                Logger.Log(LogLevels.Warn, CultureInfo.CurrentCulture, Resources.Strings.Culture.TheFileNotExited, path, ex);
                return result;
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, e, LogDestination.Backend);
                return result;
            }

            // ConcurrentBag does not keep insertion order, so the order of entries can differ from
            // the order of the file.
            result.ImportedInformation.AddRange(importedInfos);
            return result;
        }

        /// <summary>
        /// Parses "name,address" lines into Module objects and, once parsing succeeds, hands them
        /// to MSSQLHelper.ReplaceModules.
        /// </summary>
        public static async Task<MasterDataImportResult> ReadMasterData(string path, string commentToken, string splitString)
        {
            var result = new MasterDataImportResult();
            // Same separator rule as the board overload: a comma in splitString selects comma
            // splitting, otherwise a space.
            string[] separators = splitString.Contains(",", StringComparison.Ordinal) ? new string[] { "," } : new string[] { " " };
            var importedInfos = new ConcurrentBag<ImportedInformation>();
            Logger.Log(LogLevels.Info, CultureInfo.CurrentCulture, Resources.Strings.Culture.PathToMasterFile, path);

            try
            {
                var lines = new List<string>();
                var currentLine = 0;
                foreach (string l in File.ReadLines(path))
                {
                    currentLine++;
                    if (l.StartsWith(commentToken))
                        continue;
                    lines.Add(l);
                }


                // Modules collect here from all parallel iterations and move to the result only
                // after every line has been processed.
                ConcurrentBag<Module> localResult = new ConcurrentBag<Module>();
                Parallel.ForEach(lines, line =>
                {
                    var importedInfo = new ImportedInformation(Strings.UncategorizedSuccess);
                    // currentLine starts at the number of file lines read above, comments
                    // included, and the same variable is updated by all parallel iterations; the
                    // line numbers in the messages come from it.
                    currentLine++;
                    if (line.StartsWith(commentToken))
                        return;
                    importedInfos.Add(importedInfo);

                    string[] split = line.Split(separators, StringSplitOptions.None);

                    try
                    {
                        // At least a name and an address field are needed; any further fields are
                        // ignored.
                        if (split.Length < 2)
                        {
                            var text = $"{path}: Line {currentLine} Missing data";
                            importedInfo.IncrementCount(text);
                            Logger.Log(LogLevels.Warn, text, LogDestination.Backend);
                            return;
                        }

                        string name = split[0];
                        // The address must parse as an int, so "12a" is rejected as invalid.
                        if (!int.TryParse(split[1], out int address))
                        {
                            var text = $"{path}: Line {currentLine} invalid address";
                            importedInfo.IncrementCount(text);
                            Logger.Log(LogLevels.Warn, text, LogDestination.Backend);
                            return;
                        }


                        // The name is checked after the address, so a line with an empty name and
                        // a bad address reports the address.
                        if (string.IsNullOrEmpty(name))
                        {
                            var text = $"{path}: Could not import {currentLine} -> Property {nameof(name)} empty!";
                            importedInfo.IncrementCount(text);
                            Logger.Log(LogLevels.Warn, text, LogDestination.Backend);
                            return;
                        }

                        localResult.Add(new Module(name, address));
                        importedInfo.IncrementImported();
                    }
                    catch (Exception ex)
                    {
                        Logger.Log(LogLevels.Error, ex, LogDestination.Backend);
                    }
                });
                result.ImportedModule.AddRange(localResult);
            }
            catch (FileNotFoundException ex)
            {
                Logger.Log(LogLevels.Warn, CultureInfo.CurrentCulture, Resources.Strings.Culture.TheFileNotExited, path, ex);
                // Returning here also skips ReplaceModules, so nothing is passed to the database
                // step.
                return result;
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, e, LogDestination.Backend);
                return result;
            }

            result.ImportedInformation.AddRange(importedInfos);
            // ReplaceModules receives whatever modules were parsed, including none when every line
            // was rejected.
            await MSSQLHelper.MSSQLHelper.ReplaceModules(result.ImportedModule);

            return result;
        }
    }
}
