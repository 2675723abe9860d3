/*
 * Checks that SettingsBase writes a TestSettings, including its list of NodeSettings, to an XML
 * file and reads it back. The values come from their Setting attributes' defaults or from the
 * file, and the connection string is kept out of the file as plain text. A missing file, a damaged
 * file and single unreadable values are also covered. The constructor points the static
 * SettingsBase.DefaultFolder at a fresh temp folder and Dispose deletes that folder, so each test
 * starts with no settings file.
 */
using System.IO;
using System.Xml.Linq;
using DORLELIO.Library.Settings;
using DORLELIO.Library.Settings.Enums;

namespace Cliptest.Tests;

public enum Mode { Off, Auto }

public class NodeSettings : SettingsBase
{
    [Setting("node")]
    public string? Name { get; set; }

    [Setting(DefaultValue: Mode.Auto)]
    public Mode Mode { get; set; }
}

public class TestSettings : SettingsBase
{
    /// <summary>
    /// The file round trip below shows that this value defaults to "db" and is not stored as plain
    /// text.
    /// </summary>
    [Setting("db", true)]
    public string? ConnectionString { get; set; }

    [Setting(45181)]
    public int Port { get; set; }

    [Setting]
    public List<NodeSettings> Nodes { get; set; } = new List<NodeSettings>();
}

public sealed class SettingsBaseTests : IDisposable
{
    /// <summary>
    /// Relative path: Write and Read resolve it under SettingsBase.DefaultFolder, and FullPath
    /// joins it the same way to reach the file on disk.
    /// </summary>
    private const string SettingsFile = "DORLELIO.Cliptest/Test.settings";
    private readonly string _folder = Directory.CreateTempSubdirectory().FullName;

    public SettingsBaseTests() => SettingsBase.DefaultFolder = _folder;

    public void Dispose() => Directory.Delete(_folder, true);

    private string FullPath => Path.Combine(_folder, SettingsFile);

    [Fact]
    public void WrittenSettingsReadBackWithEncryptedValue()
    {
        // GetDefaults fills every property from its Setting default (Port 45181), so only the
        // changed values differ from the defaults.
        var settings = SettingsBase.GetDefaults<TestSettings>(out _);
        settings.ConnectionString = "user id=sa;password=plainsecret";
        settings.Port = 50183;
        settings.Nodes.Add(new NodeSettings { Name = "n1", Mode = Mode.Off });

        Assert.Equal(ResultCode.Success, SettingsBase.Write(settings, SettingsFile).Result);
        string xml = File.ReadAllText(FullPath);
        Assert.DoesNotContain("plainsecret", xml);
        // The file's ConfigurationHeader/ObjectType records the settings type's full name.
        Assert.Equal(typeof(TestSettings).FullName, XElement.Parse(xml).Element("ConfigurationHeader")!.Element("ObjectType")!.Value);

        var result = SettingsBase.Read<TestSettings>(SettingsFile);
        Assert.Equal(ResultCode.Success, result.Result);
        Assert.Equal("user id=sa;password=plainsecret", result.CurrentSettings.ConnectionString);
        Assert.Equal(50183, result.CurrentSettings.Port);
        var node = Assert.Single(result.CurrentSettings.Nodes);
        Assert.Equal(("n1", Mode.Off), (node.Name, node.Mode));
    }

    [Fact]
    public void MissingFileGivesDefaults()
    {
        var result = SettingsBase.Read<TestSettings>(SettingsFile);

        // With no file, Read reports DefaultValueApplied rather than Error and hands back the
        // attribute defaults.
        Assert.Equal(ResultCode.DefaultValueApplied, result.Result);
        Assert.Equal(("db", 45181), (result.CurrentSettings.ConnectionString, result.CurrentSettings.Port));
        // The bool overload returns false for a missing file but still fills its out value with
        // defaults.
        Assert.False(SettingsBase.Read(out TestSettings settings, "other.settings"));
        Assert.Equal(45181, settings.Port);
    }

    [Fact]
    public void DamagedFileGivesErrorWithDefaults()
    {
        SettingsBase.Write(SettingsBase.GetDefaults<TestSettings>(out _), SettingsFile);
        // Keeping only the first 60 characters leaves XML that cannot be parsed.
        File.WriteAllText(FullPath, File.ReadAllText(FullPath)[..60]);

        var result = SettingsBase.Read<TestSettings>(SettingsFile);

        Assert.Equal(ResultCode.Error, result.Result);
        Assert.NotNull(result.Exception);
        // On a parse error there are no current settings; DefaultSettings still carries the
        // defaults for the caller to fall back on.
        Assert.Null(result.CurrentSettings);
        Assert.Equal(45181, result.DefaultSettings.Port);
    }

    [Fact]
    public void UnreadableValueFallsBackToItsDefault()
    {
        SettingsBase.Write(new TestSettings { ConnectionString = "x", Port = 1 }, SettingsFile);
        var xml = XElement.Load(FullPath);
        // Port is made non-numeric and ConnectionString is replaced with text that cannot be
        // decrypted; the rest of the file stays valid.
        xml.Element("Port")!.Value = "not a number";
        xml.Element("ConnectionString")!.Value = "not encrypted";
        xml.Save(FullPath);

        var result = SettingsBase.Read<TestSettings>(SettingsFile);

        // Each bad value falls back to its own default, so the result is DefaultValueApplied, not
        // Error.
        Assert.Equal(ResultCode.DefaultValueApplied, result.Result);
        Assert.Equal(("db", 45181), (result.CurrentSettings.ConnectionString, result.CurrentSettings.Port));
    }
}
