using System;
using System.Collections.Generic;
using System.Text;

namespace DORLELIO.Cliptest.Interface.ZALTATEC.PftWorkflow
{
    /// <summary>Provides an handler for '.ini' file lines</summary>
    public class PftWorkflowStationStatus
    {
        /// <summary>Gets or sets the name (ID) of test station</summary>
        public string Name { get; set; }

        /// <summary>Gets or sets the board number</summary>
        public string Board { get; set; }

        /// <summary>Gets or sets the station order in '.ini' file</summary>
        public int OrderInFile { get; set; }

        /// <summary>Gets or sets the station test status</summary>
        public PftWorkflowStationStatusCode Status { get; set; }

        /// <summary>Gets or sets the repetition counter</summary>
        public int RepetitionCounter { get; set; }

        /// <summary>Gets or sets the timestamp of test start </summary>
        public DateTime TimestampStarted { get; set; }

        /// <summary>Gets or sets the timestamp of test finished</summary>
        public DateTime TimestampFinished { get; set; }

        /// <summary>Gets or sets the currently CRC of first station</summary>
        public int CrcActual { get; set; }

        /// <summary>Gets or sets the previous CRC of first station</summary>
        public int CrcPrevious { get; set; }

        /// <summary>Gets or sets the name and surname of previous test approver</summary>
        public string ApprovedBy { get; set; }

        /// <summary>Gets or sets the final unique label in format of station</summary>
        public string FinalLabelFormat { get; set; }

        /// <summary>Gets or sets the linene name</summary>
        public string LineName { get; set; }

        /// <summary>Gets or sets the humand resource component SAP number</summary>
        public string Operator { get; set; }

        /// <summary>Initializes a new instance of the <see cref="PftWorkflowStationStatus"/> class</summary>
        public PftWorkflowStationStatus()
        {
        }

        /// <summary>Initializes a new instance of the <see cref="PftWorkflowStationStatus"/> class</summary>
        public PftWorkflowStationStatus(string name)
        {
            // A station created by name alone starts as NOK until a test records otherwise.
            Name = name;
            Status = PftWorkflowStationStatusCode.NOK;
            // MinValue marks a time as not yet set; ToString writes empty DE and TE fields for an
            // unset finish time.
            TimestampStarted = DateTime.MinValue;
            TimestampFinished = DateTime.MinValue;
        }

        /// <summary>Initializes a new instance of the <see cref="PftWorkflowStationStatus"/> class</summary>
        /// <param name="section">Section descibed by <see cref="IniFileSection"/></param>
        public PftWorkflowStationStatus(IniFileSection section)
        {
            // A null section leaves every property at its default, so Name stays null and Status
            // is OK, the first enum value.
            if (section == null)
            {
                return;
            }

            Name = section.Name;
            OrderInFile = section.Order;
            ParseSectionParameters(section.Parameters);
        }

        /// <summary>
        /// Unknown keys and values that fail to parse are skipped silently, so the property keeps
        /// whatever value it already had.
        /// </summary>
        private void ParseSectionParameters(IReadOnlyDictionary<string, string> parameters)
        {
            foreach (var item in parameters)
            {
                // BOARD parses as a valid key but falls to the default case, so the Board property
                // is never filled from the file.
                if (Enum.TryParse(item.Key, out IniFileSectionKeys key) == false)
                {
                    continue;
                }

                switch (key)
                {
                    case IniFileSectionKeys.ST:
                        if (Enum.TryParse(item.Value, out PftWorkflowStationStatusCode status))
                        {
                            Status = status;
                        }

                        continue;
                    case IniFileSectionKeys.RE:
                        if (int.TryParse(item.Value, out int rep))
                        {
                            RepetitionCounter = rep;
                        }

                        continue;
                    case IniFileSectionKeys.DS:
                        if (DateTime.TryParse(item.Value, out DateTime tsd))
                        {
                            // Only the date part is replaced and any time already added is kept,
                            // so DS and TS combine in either order. For example, TS=08:30:00
                            // followed by DS=02.03.2024 gives 02.03.2024 08:30:00.
                            TimestampStarted = TimestampStarted + (tsd - TimestampStarted.Date);
                        }

                        continue;
                    case IniFileSectionKeys.TS:
                        if (TimeSpan.TryParse(item.Value, out TimeSpan tss))
                        {
                            // Adds the time rather than setting it, so a second TS key in the same
                            // section would add on top of the first.
                            TimestampStarted = TimestampStarted.Add(tss);
                        }

                        continue;
                    case IniFileSectionKeys.DE:
                        if (DateTime.TryParse(item.Value, out DateTime ted))
                        {
                            // Same date-replacing merge as for the start time, so DE and TE can
                            // come in either order.
                            TimestampFinished = TimestampFinished + (ted - TimestampFinished.Date);
                        }

                        continue;
                    case IniFileSectionKeys.TE:
                        if (TimeSpan.TryParse(item.Value, out TimeSpan tes))
                        {
                            TimestampFinished = TimestampFinished.Add(tes);
                        }

                        continue;
                    case IniFileSectionKeys.CP:
                        if (int.TryParse(item.Value, out int crcp))
                        {
                            CrcPrevious = crcp;
                        }

                        continue;
                    case IniFileSectionKeys.CA:
                        if (int.TryParse(item.Value, out int crca))
                        {
                            CrcActual = crca;
                        }

                        continue;
                    case IniFileSectionKeys.FL:
                        FinalLabelFormat = item.Value;
                        continue;
                    case IniFileSectionKeys.LN:
                        LineName = item.Value;
                        continue;
                    case IniFileSectionKeys.AP:
                        ApprovedBy = item.Value;
                        continue;
                    case IniFileSectionKeys.OP:
                        Operator = item.Value;
                        continue;
                    default:
                        continue;
                }
            }
        }

        /// <summary>Gets a string representation of the object</summary>
        /// <returns>The <see cref="string"/> representation of the object</returns>
        public override string ToString()
        {
            var stringBuilder = new StringBuilder();

            stringBuilder.AppendLine($"[{Name}]");

            // Every key is written, including BOARD with an empty value, in enum declaration
            // order, so reordering the enum changes the file layout.
            var allKeys = Enum.GetValues(typeof(IniFileSectionKeys));
            foreach (IniFileSectionKeys key in allKeys)
            {
                var value = string.Empty;

                switch (key)
                {
                    case IniFileSectionKeys.ST:
                        value = $"{Status}";
                        break;
                    case IniFileSectionKeys.RE:
                        value = $"{RepetitionCounter}";
                        break;
                    case IniFileSectionKeys.DS:
                        // Dates are written as dd.MM.yyyy while parsing uses the current culture,
                        // so reading the file back depends on the culture accepting this format.
                        value = $"{TimestampStarted:dd.MM.yyyy}";
                        break;
                    case IniFileSectionKeys.TS:
                        value = $"{TimestampStarted:HH:mm:ss}";
                        break;
                    case IniFileSectionKeys.DE:
                        // An unset finish time is written as empty so that an unfinished test
                        // carries no finish date.
                        value = $"{(TimestampFinished != DateTime.MinValue ? $"{TimestampFinished:dd.MM.yyyy}" : string.Empty)}";
                        break;
                    case IniFileSectionKeys.TE:
                        value = $"{(TimestampFinished != DateTime.MinValue ? $"{TimestampFinished:HH:mm:ss}" : string.Empty)}";
                        break;
                    case IniFileSectionKeys.CP:
                        // Zero and negative CRCs count as absent and are written as empty. Reading
                        // an empty value fails to parse and leaves the CRC at 0.
                        value = $"{(CrcPrevious < 1 ? string.Empty : $"{CrcPrevious}")}";
                        break;
                    case IniFileSectionKeys.CA:
                        value = $"{(CrcActual < 1 ? string.Empty : $"{CrcActual}")}";
                        break;
                    case IniFileSectionKeys.FL:
                        value = FinalLabelFormat ?? string.Empty;
                        break;
                    case IniFileSectionKeys.LN:
                        value = LineName ?? string.Empty;
                        break;
                    case IniFileSectionKeys.AP:
                        value = ApprovedBy ?? string.Empty;
                        break;
                    case IniFileSectionKeys.OP:
                        value = Operator ?? string.Empty;
                        break;
                    default:
                        break;
                }

                // Lines have the form KEY=value, matching the names that ParseSectionParameters
                // accepts.
                stringBuilder.AppendLine($"{key}={value}");
            }

            return stringBuilder.ToString();
        }

        /// <summary>Gets a short description of object</summary>
        /// <returns>The <see cref="string"/> short description of object</returns>
        public string ToShortString()
        {
            var stringBuilder = new StringBuilder();

            stringBuilder.AppendLine($"[{Name}]");
            // Only the state and repeat count are written; this is not a full section that can be
            // read back.
            stringBuilder.AppendLine($"{IniFileSectionKeys.ST}={Status}");
            stringBuilder.AppendLine($"{IniFileSectionKeys.RE}={RepetitionCounter}");

            return stringBuilder.ToString();
        }
    }
}
