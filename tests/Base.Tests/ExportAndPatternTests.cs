/*
 * Checks three export paths. A finished test goes to XML and back, and then to CSV and to the
 * exchange message. Pattern segments turned into a regex can be parsed back. A second
 * unconfigured-clips file with the same name leaves the first file untouched.
 */
using System.Text.RegularExpressions;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Configs;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Base.Misc.RegexBuilder;
using DORLELIO.Cliptest.Base.XMLExport;

namespace Cliptest.Tests;

public class ExportAndPatternTests
{
    [Fact]
    public void TestIsExportedToXmlAndBack()
    {
        var board = new Board("B1");
        // The first clip's PressCount of 2 is expected to show up later as CliptestTriggerCount.
        board.Clips.Add(new Clip("1", "A1", "B1", "true") { TestState = ClipTestState.Ok, ClipStatusLogInfo = new ClipStatusLogInfo { PressCount = 2 } });
        board.Clips.Add(new Clip("2", "A2", "B1", "false") { TestState = ClipTestState.Missing });
        var test = new Test { Board = board, KSK = new KSK { Name = "ORDER1" }, Workplace = "WP1", Result = TestResult.NIO, FinishTime = DateTime.UtcNow };

        var xml = Helper.Serialize(new ExportTest(test), false);
        var back = Helper.Deserialize<ExportTest>(xml);

        Assert.Equal("Test", xml.Name.LocalName);
        Assert.Equal(("B1", "ORDER1", "WP1"), (back.Information.BoardName, back.Information.KSKName, back.Information.Workplace));
        Assert.Equal(new[] { "A1", "A2" }, back.ClipsToTest.Clips.Select(c => c.Address));
        Assert.Equal(2, back.ClipsToTest.Clips[0].CliptestTriggerCount);
        // The CSV row of the missing clip is expected to hold workplace, board, order and address
        // in this order.
        Assert.Contains(",WP1,B1,ORDER1,A2,", back.ToCsv());
        // Blank lines are dropped, the first row is taken as the header, and each data row must
        // have as many columns as the header. The Address column is found by its header name, so
        // the test does not depend on column order.
        var csv = back.ToCsv().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries).Select(l => l.Split(',')).ToArray();
        Assert.All(csv.Skip(1), row => Assert.Equal(csv[0].Length, row.Length));
        Assert.Equal(new[] { "A1", "A2" }, csv.Skip(1).Select(row => row[Array.IndexOf(csv[0], "Address")]));

        // The exchange message must read back into a document with one Clip element per clip. Text
        // that is not an exchange message gives a document without a root.
        var exchanged = ExportClipsToTest.GetExportTestDataFromString(back.ClipsToTest.GetExchangeMessage());
        Assert.Equal(2, exchanged.Root!.Elements("Clip").Count());
        Assert.Null(ExportClipsToTest.GetExportTestDataFromString("not zipped").Root);
    }

    [Fact]
    public void PatternBuiltFromSegmentsIsParsedBack()
    {
        // The typed segments' own regexes are hidden strings (placeholders here); raw regex segments keep their text.
        var pattern = string.Concat(new PatternSegment[] { new RawRegexSegment { Value = "^AB" }, new RawRegexSegment { Value = @"\d+$" } }.Select(s => s.ToRegex()));

        // "^AB" and "\d+$" joined give "^AB\d+$". Parsing that yields one RawRegexSegment, so
        // adjacent raw text comes back as a single segment.
        var segment = Assert.Single(PatternSegmentParser.Parse(pattern));

        Assert.IsType<RawRegexSegment>(segment);
        Assert.Matches(segment.ToRegex(), "AB12");
        // The clone keeps the ^ anchor, so "XAB12" must not match.
        Assert.DoesNotMatch(new Regex(segment.Clone().ToRegex()), "XAB12");
        Assert.Empty(PatternSegmentParser.Parse(null));
    }

    [Fact]
    public void UnconfiguredClipsFileOfTheSameNameIsKept()
    {
        var folder = Directory.CreateTempSubdirectory().FullName;
        // [Order] and [Board] are filled in from the request, so both writes aim at O1_B1.txt.
        var settings = new UnconfiguredClipsSettings { FilePath = folder, FileNamePattern = "[Order]_[Board].txt" };
        Assert.True(UnconfiguredClipsRequest.WriteUnconfiguredClipsFile(settings, new UnconfiguredClipsRequest { Order = "O1", Board = "B1", UnconfiguredLeds = new[] { 5 } }, "op", false));
        Assert.True(UnconfiguredClipsRequest.WriteUnconfiguredClipsFile(settings, new UnconfiguredClipsRequest { Order = "O1", Board = "B1", UnconfiguredLeds = new[] { 7 } }, "op", false));

        // The first file still holds LED 5, and a second .txt file now exists, so the second write
        // did not overwrite the first.
        Assert.Equal("5", File.ReadAllText(Path.Combine(folder, "O1_B1.txt")).Trim());
        Assert.Equal(2, Directory.GetFiles(folder, "*.txt").Length);
        Directory.Delete(folder, true);
    }
}
