/*
 * Checks that the scan-code settings view model collects required scanner settings that share a
 * sequence into named sequences. It also checks that Save writes every setting back in its first
 * order, with its own pattern, sequence id, name and index.
 */
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.ViewClient.GUI.ViewModels;

namespace Cliptest.Tests;

public class ScanCodeSettingsTests
{
    [Fact]
    public void ScanCodeSequencesAreGroupedFromTheSettingsAndSavedBackUnderTheirNameAndId()
    {
        // Two fresh GUIDs serve as the sequence ids: "Login" uses one and "Part" the other.
        string login = Guid.NewGuid().ToString(), content = Guid.NewGuid().ToString();
        var configuration = new ScannerMessageConfiguration();
        configuration.Required.Add(new ScannerMessageSetting { SequenceName = "Login", SequenceId = login, Index = 0, MatchPattern = "A*", RequiredForCliptest = true });
        configuration.Required.Add(new ScannerMessageSetting { SequenceName = "Login", SequenceId = login, Index = 1, MatchPattern = "B*" });
        configuration.Required.Add(new ScannerMessageSetting { SequenceName = "Part", SequenceId = content, Index = 2, MatchPattern = "C*" });

        var settings = new ScanCodeSettingsViewModel(configuration);

        Assert.Equal(new[] { "Login", "Part" }, settings.ScanCodeSequences.Select(s => s.Name));
        // Only the first Login setting carries RequiredForCliptest, and the whole sequence counts
        // as a clip-test sequence.
        Assert.Equal(ScanCodeSequenceTypes.Cliptest, settings.ScanCodeSequences[0].SequenceType);
        var saved = settings.Save().Required;
        Assert.Equal(new[] { "A*", "B*", "C*" }, saved.Select(s => s.MatchPattern));
        Assert.Equal(new[] { login, login, content }, saved.Select(s => s.SequenceId));
        Assert.Equal(new[] { "Login", "Login", "Part" }, saved.Select(s => s.SequenceName));
        // The indexes run on across both sequences, 0 to 2, as they were loaded.
        Assert.Equal(new[] { 0, 1, 2 }, saved.Select(s => s.Index));
    }
}
