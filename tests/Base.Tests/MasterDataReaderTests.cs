/*
 * Tests the master-data reader against semicolon-separated files in a temporary directory. Each
 * file starts with "#" plus a header constant, and GetFiles picks files by that header. The first
 * test chains the readers: variants and order types feed the boards-and-clips read, and the
 * resulting variants and boards feed the clip-list, coordinate and module reads. The other tests
 * cover a malformed clip line, a path that does not exist among real ones, and header-based file
 * selection.
 */
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Base.Misc.MasterDataReader;

namespace Cliptest.Tests;

public class MasterDataReaderTests : IDisposable
{
    /// <summary>
    /// The one separator used by every read; the "#" passed next to it in each call is the same
    /// prefix Write puts before the header line.
    /// </summary>
    private static readonly string[] Separators = { ";" };
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own empty directory, which
    /// Dispose removes recursively.
    /// </summary>
    private readonly string _dir = Directory.CreateTempSubdirectory("masterdata").FullName;

    public void Dispose() => Directory.Delete(_dir, true);

    /// <summary>
    /// The header line is always written first, then the data lines in order; the file name only
    /// matters where a test passes paths directly instead of using GetFiles.
    /// </summary>
    private void Write(string name, string header, params string[] lines) =>
        File.WriteAllLines(Path.Combine(_dir, name), new[] { "#" + header }.Concat(lines));

    [Fact]
    public void ImportsVariantsBoardsClipsToTestCoordinatesAndModules()
    {
        Write("variants.csv", Constants.MasterDataVariantsHeader, "V1;K1;first;p1", "V2;K1;second;p2");
        // Two pins belong to board B1 and one to B2, in groups G1 and G2; K2 is not an order type
        // from the variants file, so it is expected back as a new order type.
        Write("pins.csv", Constants.MasterDataPinStatusHeader, "1;A1;B1;true;K1;clip one;G1", "2;A2;B1;false;K1;clip two;G1", "3;A3;B2;true;K2;clip three;G2");
        // V9 is not a known variant, so only two of these three lines may become clips to test,
        // and a message naming V9 is expected; the first line also carries the workplace WP1.
        Write("cliplist.csv", Constants.MasterDataClipListHeader, "V1;B1;1;must;WP1", "V2;B1;2", "V9;B1;1");
        Write("coordinates.csv", Constants.MasterDataCoordinatesHeader, "B1;K1;2;10;20");
        // M1 appears twice, so two modules and a duplicate message are expected.
        Write("modules.csv", Constants.MasterDataModulesHeader, "M1;1", "M2;2", "M1;1");

        MasterDataReader.GetVariants(MasterDataReader.GetFiles(_dir, Constants.VariantFileHeader), Separators, "#", out var variants, out var orderTypes);
        Assert.Equal(new[] { "V1", "V2" }, variants.Select(v => v.Name).OrderBy(n => n));
        Assert.Equal("K1", Assert.Single(orderTypes).Name);
        Assert.Equal("p1", variants.Single(v => v.Name == "V1").Parameters.Single().Value);

        MasterDataReader.GetBoardsAndClips(MasterDataReader.GetFiles(_dir, Constants.MasterDataPinStatusHeader), Separators, "#", orderTypes, out var boards, out var groups, out var newOrderTypes);
        var b1 = boards.Single(b => b.Title == "B1");
        Assert.Equal(2, b1.Clips.Count);
        Assert.Equal(2, groups.Count);
        // Assert.Same requires the clip to reference the OrderType instance from the variants
        // read, not an equal copy.
        Assert.Same(orderTypes[0], b1.Clips[0].KSKType);
        Assert.Equal("K2", Assert.Single(newOrderTypes).Name);

        var info = MasterDataReader.GetClipsToTest(MasterDataReader.GetFiles(_dir, Constants.MasterDataClipListHeader), Separators, "#", variants, boards, out var clipsToTest);
        Assert.Equal(2, clipsToTest.Count);
        Assert.Contains(info.Messages, m => m.Contains("Variant V9 not found"));
        Assert.Equal(new[] { "WP1" }, clipsToTest.Single(c => c.Variant.Name == "V1").Workplaces);

        // The coordinate line addresses board B1, order type K1 and LED 2, and must set X to "10"
        // and Y to "20" on the clip whose LED is 2.
        MasterDataReader.GetCoordinates(MasterDataReader.GetFiles(_dir, MD.EXT), Separators, "#", boards);
        var clip2 = b1.Clips.Single(c => c.LED == 2);
        Assert.Equal(("10", "20"), (clip2.X, clip2.Y));

        var modulesInfo = MasterDataReader.GetModules(MasterDataReader.GetFiles(_dir, MD.EXT_MOD), Separators, "#", out var modules);
        Assert.Equal(new[] { "M1", "M2" }, modules.Select(m => m.Number).OrderBy(n => n));
        // The message text is matched exactly as the reader spells it.
        Assert.Contains(modulesInfo.Messages, m => m.Contains("dupicates"));
    }

    [Fact]
    public void ClipFileWithBadLineAbortsTheImport()
    {
        // The second line has only three fields, fewer than the first line's seven.
        Write("pins.csv", Constants.MasterDataPinStatusHeader, "1;A1;B1;true;K1;clip one;G1", "2;A2;B1");

        var ex = Assert.Throws<AggregateException>(() =>
            MasterDataReader.GetBoardsAndClips(MasterDataReader.GetFiles(_dir, Constants.MasterDataPinStatusHeader), Separators, "#", new List<OrderType>(), out _, out _, out _));
        // Flatten unwraps nested aggregates, so exactly one InvalidOperationException must remain
        // as the cause.
        Assert.IsType<InvalidOperationException>(ex.Flatten().InnerExceptions.Single());
    }

    [Fact]
    public void AMissingFileIsSkippedAndTheOtherFilesAreImported()
    {
        Write("variants.csv", Constants.MasterDataVariantsHeader, "V1;K1;first;p1");
        Write("pins.csv", Constants.MasterDataPinStatusHeader, "1;A1;B1;true;K1;clip one;G1");
        Write("cliplist.csv", Constants.MasterDataClipListHeader, "V1;B1;1");
        Write("coordinates.csv", Constants.MasterDataCoordinatesHeader, "B1;K1;1;10;20");
        Write("modules.csv", Constants.MasterDataModulesHeader, "M1;1");
        // This path is never written; each reader below gets the real file plus this one and must
        // still import the real file.
        var missing = Path.Combine(_dir, "missing.csv");

        MasterDataReader.GetVariants(new[] { Path.Combine(_dir, "variants.csv"), missing }, Separators, "#", out var variants, out var orderTypes);
        MasterDataReader.GetBoardsAndClips(new[] { Path.Combine(_dir, "pins.csv"), missing }, Separators, "#", orderTypes, out var boards, out _, out _);
        MasterDataReader.GetClipsToTest(new[] { Path.Combine(_dir, "cliplist.csv"), missing }, Separators, "#", variants, boards, out var clipsToTest);
        MasterDataReader.GetCoordinates(new[] { Path.Combine(_dir, "coordinates.csv"), missing }, Separators, "#", boards);
        MasterDataReader.GetModules(new[] { Path.Combine(_dir, "modules.csv"), missing }, Separators, "#", out var modules);

        Assert.Equal("V1", Assert.Single(variants).Name);
        Assert.Equal("B1", Assert.Single(boards).Title);
        Assert.Equal("V1", Assert.Single(clipsToTest).Variant.Name);
        Assert.Equal("10", boards.Single().Clips.Single().X);
        Assert.Equal("M1", Assert.Single(modules).Number);
    }

    [Fact]
    public void FilesAreChosenByTheirHeader()
    {
        Write("variants.csv", Constants.MasterDataVariantsHeader, "V1;K1;first;p1");
        Write("modules.csv", Constants.MasterDataModulesHeader, "M1;1");
        // A file with no header line at all must neither be picked nor make the search fail.
        File.WriteAllText(Path.Combine(_dir, "empty.csv"), string.Empty);

        Assert.Equal("variants.csv", Path.GetFileName(Assert.Single(MasterDataReader.GetFiles(_dir, Constants.VariantFileHeader))));
        // A directory that does not exist yields an empty result rather than an exception.
        Assert.Empty(MasterDataReader.GetFiles(Path.Combine(_dir, "missing"), Constants.VariantFileHeader));
    }
}
