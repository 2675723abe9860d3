/*
 * Turns a test, and optionally a preceding test, into XML-serializable print data: one Form
 * holding a list of Records of named values. Fill builds one general record with a flat set of
 * bookmark values, then adds one small record per variant parameter, scan, note, critical event
 * and clip, each tagged with a TestArea string naming its group. Values in the general record are
 * mostly computed by RecordItem constructors from the bookmark and the test, while list entries
 * also appear there under numbered bookmark names. Fill appends to Form and never clears it, so
 * calling it twice on one instance accumulates both sets of records.
 */
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Entities;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using System.Xml.Serialization;

namespace DORLELIO.Cliptest.Printing
{
    /// <summary>
    /// Serialized by XmlSerializer under a PSData root element, which relies on the public
    /// parameterless constructor and the settable property below.
    /// </summary>
    [Serializable]
    [XmlRoot(ElementName = "PSData")]
    public class PSData
    {
        /// <summary>
        /// Holds every record produced by Fill and is written as a Form child element.
        /// </summary>
        [XmlElement("Form")]
        public Form Form { get; set; }

        // Parameterless public constructor for serialization
        public PSData()
        {
            // Created here so Fill can append records without a null check, and so an instance
            // always starts with a form before any XML is read into it.
            Form = new Form();
        }

        /// <summary>
        /// Appends print records for test to Form; previousTest is optional and, when given, adds
        /// its variant comment, parameters, summary values and notes as a combined test. Any
        /// exception inside is logged and swallowed, so the caller gets no signal and Form keeps
        /// whatever records were added before the failure.
        /// </summary>
        public void Fill(Test test, Test previousTest)
        {
            try
            {
                // The timestamp and image bookmarks all take the same DateTime, captured once, so
                // they share one instant.
                Record record = new();
                DateTime timestamp = DateTime.Now;
                record.Items.Add(new RecordItem(PrintingBookmarks.PrintoutTimestamp, timestamp));
                record.Items.Add(new RecordItem(PrintingBookmarks.TestBackgroundImageFile, timestamp));
                record.Items.Add(new RecordItem(PrintingBookmarks.TestLogoImageFile, timestamp));
                record.Items.Add(new RecordItem(PrintingBookmarks.ImageFile0, timestamp));
                record.Items.Add(new RecordItem(PrintingBookmarks.ImageFile1, timestamp));
                record.Items.Add(new RecordItem(PrintingBookmarks.ImageFile2, timestamp));
                record.Items.Add(new RecordItem(PrintingBookmarks.ImageFile3, timestamp));
                record.Items.Add(new RecordItem(PrintingBookmarks.ImageFile4, timestamp));
                // With no test, the general record is built but never added, so Form gains nothing
                // from this call.
                if (test is null)
                    return;

                // Optional bookmarks are added only when their source text is non-empty, so these
                // names are missing from the record rather than present with an empty value.
                if (test.KSK != null) {
                    if (!String.IsNullOrEmpty(test.KSK.ANLIE))
                        record.Items.Add(new RecordItem(PrintingBookmarks.VisualObjectANLIE, test));
                }

                if (test.Board != null)
                    if (!String.IsNullOrEmpty(test.Board.Title))
                        record.Items.Add(new RecordItem(PrintingBookmarks.BoardTitle, test));

                record.Items.Add(new RecordItem(PrintingBookmarks.TestCount, test));
                record.Items.Add(new RecordItem(PrintingBookmarks.TestResult, test));
                record.Items.Add(new RecordItem(PrintingBookmarks.TestDialogText, test));
                record.Items.Add(new RecordItem(PrintingBookmarks.TestState, test));
                record.Items.Add(new RecordItem(PrintingBookmarks.TestEnd, test));
                record.Items.Add(new RecordItem(PrintingBookmarks.TestStart, test));
                record.Items.Add(new RecordItem(PrintingBookmarks.BoardBaugruppe, test));

                if (test.KSK != null)
                    if (!String.IsNullOrEmpty(test.KSK.Name))
                        record.Items.Add(new RecordItem(PrintingBookmarks.VisualObjectBezeichnung, test));
                if ((test.KSK?.Variant?.KSKType) is not null)
                    if (!String.IsNullOrEmpty(test.KSK.Variant.KSKType.Name))
                        record.Items.Add(new RecordItem(PrintingBookmarks.VariantBezeichnung, test));

                record.Items.Add(new RecordItem(PrintingBookmarks.DateOfOrigin, test));
                record.Items.Add(new RecordItem(PrintingBookmarks.AuthorOfOrigin, test));
                record.Items.Add(new RecordItem(PrintingBookmarks.DateOfLastModification, test));
                record.Items.Add(new RecordItem(PrintingBookmarks.AuthorOfLastModification, test));
                record.Items.Add(new RecordItem(PrintingBookmarks.OperatorLogtext, test));
                record.Items.Add(new RecordItem(PrintingBookmarks.DebugLogText, test));
                record.Items.Add(new RecordItem(PrintingBookmarks.UsernameLastTeachStop, test));
                if (test.KSK != null)
                    if (!String.IsNullOrEmpty(test.KSK.Steering))
                        record.Items.Add(new RecordItem(PrintingBookmarks.VisualObjectSteuerung, test));
                // A comment on the previous test's variant wins over the current test's, and at
                // most one VariantComment item is added.
                if (previousTest is not null && previousTest.KSK?.Variant is not null && !String.IsNullOrEmpty(previousTest.KSK.Variant.Comment))
                    record.Items.Add(new RecordItem(PrintingBookmarks.VariantComment, previousTest));
                else if (test.KSK?.Variant is not null && !String.IsNullOrEmpty(test.KSK.Variant.Comment))
                    record.Items.Add(new RecordItem(PrintingBookmarks.VariantComment, test));
                record.Items.Add(new RecordItem(PrintingBookmarks.TestNotes, test));

                record.Items.Add(new RecordItem(PrintingBookmarks.TestUserlevel, test));
                record.Items.Add(new RecordItem(PrintingBookmarks.TestUser, test));
                record.Items.Add(new RecordItem(PrintingBookmarks.TestDorlelioPC, test));
                record.Items.Add(new RecordItem(PrintingBookmarks.TestRob, test));

                // TestArea marks this record as the General group; every record created below
                // carries its own area string.
                record.Items.Add(new RecordItem(PrintingBookmarks.TestArea, "General"));
                // The record is added before the loops below, which keep adding numbered items to
                // the same object, so those items still end up in the record held by Form.
                Form.Records.Add(record);

                // Shared counter for numbered bookmark names, reset to 1 before each list.
                int i = 1;
                List<string> parameters = new();
                // The current test's parameter values come first, then the previous test's, then
                // three CombinedTest summary strings such as CombinedTestTestResult:<result>.
                if (test.KSK?.Variant is not null)
                    parameters.AddRange(test.KSK.Variant.Parameters.Select(p => p.Value));
                if (previousTest is not null)
                {
                    if (previousTest.KSK?.Variant is not null && previousTest.KSK.Variant.Parameters.Any())
                        parameters.AddRange(previousTest.KSK.Variant.Parameters.Select(p => p.Value));
                    parameters.Add($"CombinedTest{PrintingBookmarks.TestResult}:{previousTest.Result}");
                    parameters.Add($"CombinedTest{PrintingBookmarks.VisualObjectBezeichnung}:{previousTest.KSK?.Name}");
                    parameters.Add($"CombinedTest{PrintingBookmarks.BoardTitle}:{previousTest.Board?.Title}");
                }
                // Each entry appears twice: as VariantParameterN in the general record and as its
                // own VariantParameters record. For example, two current parameters plus a
                // previous test with one parameter give six entries, VariantParameter1 through
                // VariantParameter6.
                foreach (string parameter in parameters)
                {
                    string name = $"{PrintingBookmarks.VariantParameter}{i}";
                    record.Items.Add(new RecordItem(name, parameter));
                    i++;

                    Record r = new();
                    r.Items.Add(new RecordItem(PrintingBookmarks.VariantParameter, parameter));
                    r.Items.Add(new RecordItem(PrintingBookmarks.TestArea, "VariantParameters"));
                    Form.Records.Add(r);
                }

                i = 1;
                // Scans become text through Scan's explicit string conversion and are numbered
                // ScanBarcode1, ScanBarcode2 and so on.
                foreach (Scan scan in test.CustomScans)
                {
                    string name = $"{PrintingBookmarks.ScanBarcode}{i}";
                    record.Items.Add(new RecordItem(name, (string)scan));
                    i++;

                    Record r = new();
                    r.Items.Add(new RecordItem(PrintingBookmarks.ScanBarcode, (string)scan));
                    r.Items.Add(new RecordItem(PrintingBookmarks.TestArea, "Scans"));
                    Form.Records.Add(r);
                }

                i = 1;
                foreach (TestNote note in test.Notes)
                {
                    string name = $"{PrintingBookmarks.TestNote}{i}";
                    record.Items.Add(new RecordItem(name, note.Content));
                    i++;

                    Record r = new();
                    r.Items.Add(new RecordItem(PrintingBookmarks.TestNote, note.Content));
                    r.Items.Add(new RecordItem(PrintingBookmarks.TestArea, "Notes"));
                    Form.Records.Add(r);
                }

                // The counter is not reset here, so previous-test notes continue the numbering:
                // two current notes give TestNote1 and TestNote2, and the first earlier note
                // becomes TestNote3.
                if (previousTest is not null)
                {
                    foreach (TestNote note in previousTest.Notes)
                    {
                        string name = $"{PrintingBookmarks.TestNote}{i}";
                        record.Items.Add(new RecordItem(name, note.Content));
                        i++;

                        Record r = new();
                        r.Items.Add(new RecordItem(PrintingBookmarks.TestNote, note.Content));
                        r.Items.Add(new RecordItem(PrintingBookmarks.TestArea, "Notes"));
                        Form.Records.Add(r);
                    }
                }

                // Each critical event gets only a separate record, with no numbered items in the
                // general record; clip fields become null or empty text when the event has no
                // clip.
                foreach (CriticalEvent criticalEvent in test.CriticalEvents)
                {
                    Record r = new();
                    r.Items.Add(new RecordItem(PrintingBookmarks.CriticalEventType, $"{criticalEvent}"));
                    r.Items.Add(new RecordItem(PrintingBookmarks.CriticalEventComment, criticalEvent.Comment));
                    r.Items.Add(new RecordItem(PrintingBookmarks.CriticalEventAcknowledged, $"{criticalEvent.IsAcknowledged}"));
                    r.Items.Add(new RecordItem(PrintingBookmarks.CriticalEventOperator, criticalEvent.Operator));
                    r.Items.Add(new RecordItem(PrintingBookmarks.CriticalEventTimestamp, $"{criticalEvent.Timestamp}"));
                    r.Items.Add(new RecordItem(PrintingBookmarks.CriticalEventAcknowledgedTimestamp, $"{criticalEvent.AckTimestamp}"));
                    r.Items.Add(new RecordItem(PrintingBookmarks.CriticalEventClipAddress, criticalEvent.Clip?.Address));
                    r.Items.Add(new RecordItem(PrintingBookmarks.CriticalEventClipLED, $"{criticalEvent.Clip?.LED}"));
                    r.Items.Add(new RecordItem(PrintingBookmarks.CriticalEventClipDescription, criticalEvent.Clip?.Description ?? ""));
                    r.Items.Add(new RecordItem(PrintingBookmarks.CriticalEventClipX, criticalEvent.Clip?.X));
                    r.Items.Add(new RecordItem(PrintingBookmarks.CriticalEventClipY, $"{criticalEvent.Clip?.Y}"));
                    r.Items.Add(new RecordItem(PrintingBookmarks.CriticalEventTrigger, $"{criticalEvent.Trigger}"));
                    r.Items.Add(new RecordItem(PrintingBookmarks.TestArea, "CriticalEvents"));
                    Form.Records.Add(r);
                }

                // Order by LED explicitly
                foreach (Clip clip in test.Board.Clips.OrderBy(c => c.LED))
                {
                    // One record per clip in ascending LED order; numeric and time fields are
                    // formatted with the current culture through interpolation, and missing text
                    // fields become empty strings.
                    Record r = new();
                    r.Items.Add(new RecordItem(PrintingBookmarks.ClipLED, $"{clip.LED}"));
                    r.Items.Add(new RecordItem(PrintingBookmarks.ClipTestState, $"{clip.TestState}"));
                    r.Items.Add(new RecordItem(PrintingBookmarks.ClipX, $"{clip.X}"));
                    r.Items.Add(new RecordItem(PrintingBookmarks.ClipY, $"{clip.Y}"));
                    r.Items.Add(new RecordItem(PrintingBookmarks.ClipAddress, clip.Address ?? ""));
                    r.Items.Add(new RecordItem(PrintingBookmarks.ClipPressCount, $"{clip.PressCount}"));
                    r.Items.Add(new RecordItem(PrintingBookmarks.ClipPressTime, $"{clip.PressTime}"));
                    r.Items.Add(new RecordItem(PrintingBookmarks.ClipReleaseTime, $"{clip.ReleaseTime}"));
                    r.Items.Add(new RecordItem(PrintingBookmarks.ClipDescription, clip.Description ?? ""));
                    r.Items.Add(new RecordItem(PrintingBookmarks.ClipName, clip.Name ?? ""));
                    r.Items.Add(new RecordItem(PrintingBookmarks.TestArea, "Clips"));
                    Form.Records.Add(r);
                }
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, "Error during print data generation", ex);
            }

        }

    }
}
