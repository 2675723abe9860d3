/*
 * Tests licence handling. An activated BELTEZALicense must validate against its module name, and
 * an altered key or another module must fail. Module version ranges are parsed with wildcards.
 * BELTEZALicenseProvider finds no active licence in an empty, damaged or undecryptable licence
 * directory. The dongle search finds no dongle. The activation view model, run against the stub
 * ActivationServer, leaves the licence unactivated. The static licence directory and activation
 * server URL are set for the test, and the directory is put back afterwards.
 */
using System.IO;
using DORLELIO.Licensing;
using DORLELIO.Licensing.Core;
using DORLELIO.Licensing.Core.EnkyAL;
using DORLELIO.Licensing.MVVM;
using DORLELIO.Licensing.UI.ViewModels;
using Cliptest.Stubs;
using Version = DORLELIO.Licensing.Version;

namespace Cliptest.Tests;

public class LicensingTests
{
    private const string Module = "DORLELIO.PrintProcessor.Service";

    [Fact]
    public void ActivationKeyOfALicenceValidatesAndAWrongKeyIsRefused()
    {
        // DateTime.MaxValue gives the licence no practical end date.
        var license = new BELTEZALicense(new BELTEZAModule(Module, false), BELTEZALicenseCalculation.ParseLicenseKeyText("0123456789AB"), DateTime.MaxValue);
        // Activate fills InstallationIdBinary and ActivationKeyBinary, which the checks below
        // read.
        license.Activate();

        Assert.Equal(8, license.InstallationIdBinary.Length);
        Assert.True(BELTEZALicenseCalculation.Validate(Module, license.LicenseKeyBinary, license.ActivationKeyBinary));
        // The key is cloned so that flipping one bit does not change the licence's own key.
        byte[] wrongKey = (byte[])license.ActivationKeyBinary.Clone();
        wrongKey[3] ^= 1;
        Assert.False(BELTEZALicenseCalculation.Validate(Module, license.LicenseKeyBinary, wrongKey));
        // Validation also depends on the module name: the right key fails for another module.
        Assert.False(BELTEZALicenseCalculation.Validate("DORLELIO.Other", license.LicenseKeyBinary, license.ActivationKeyBinary));
    }

    [Fact]
    public void ModuleVersionRangeParsesWildcards()
    {
        var module = new BELTEZAModule(Module, false, "1.2.*", "1.*");

        Assert.Equal(new Version(1, 2, 0, 0), module.MinVersion);
        Assert.Equal(new Version(1, 9999, 9999, 9999), module.MaxVersion);
        // A non-numeric part such as "x" makes parsing fail instead of being read as a wildcard.
        Assert.False(Version.TryParseToMinVersion("1.x.*", out _));
    }

    [Fact]
    public void NoActiveLicenceFromAnEmptyDamagedOrUndecryptableLicenceDirectory()
    {
        string directory = Directory.CreateTempSubdirectory().FullName;
        // LicenseDirectory is static, so it is saved and put back in finally.
        string saved = BELTEZALicenseProvider.LicenseDirectory;
        BELTEZALicenseProvider.LicenseDirectory = directory;
        try
        {
            Assert.Empty(new BELTEZALicenseProvider().GetActiveLicenses(Module, false));

            File.WriteAllText(Path.Combine(directory, "damaged.lic"), "not a licence ~");
            // A file with the licence file name whose content cannot be decrypted: the provider
            // skips it and BELTEZALicenseFile reports CryptoErrorOccurred.
            File.WriteAllText(Path.Combine(directory, Constants.LicenseFileName), Convert.ToBase64String(new byte[64]));
            Assert.Empty(new BELTEZALicenseProvider().GetActiveLicenses(new BELTEZAModule(Module, false)));
            Assert.True(new BELTEZALicenseFile(Path.Combine(directory, Constants.LicenseFileName)).CryptoErrorOccurred);
            // The constructor that takes a string, given the same base64 text, yields no active
            // licence either.
            Assert.Empty(new BELTEZALicenseProvider(Convert.ToBase64String(new byte[64])).GetActiveLicenses(Module, false));
        }
        finally
        {
            BELTEZALicenseProvider.LicenseDirectory = saved;
            Directory.Delete(directory, true);
        }
    }

    [Fact]
    public void DongleSearchFindsNone()
    {
        // Expects the test machine to have neither a USB dongle nor an EnkyAL key attached.
        Assert.Empty(UsbDriveAccess.GetUsbDongles());
        Assert.Equal(ErrorCode.E_FindKey_NotFound, EnkyALAccess.EnkyALFind());
    }

    [Fact]
    public void AutomaticActivationIsRefusedAndTheLicenceStaysUnactivated()
    {
        // The stub server is disposed at the end of the test; its URL replaces the static
        // activation server address.
        using var server = new ActivationServer();
        ProductActivationViewModel.ActivationServerURL = server.Url;
        var license = new LicenseViewModel { ModuleName = Module, LicenseKeyBinary = BELTEZALicenseCalculation.ParseLicenseKeyText("0123456789AB"), InstallationIdBinary = new byte[8] };
        var step = new ProductActivationViewModel(new FastObservableCollection<LicenseViewModel>(new[] { license }));
        // ActivateStep selects the first licence and sets the "Licence n of m" status.
        step.ActivateStep();

        Assert.Equal("Licence 1 of 1", step.StatusMessage);
        Assert.True(step.AutomaticActivationCommand.CanExecute(null));
        // The refusal is shown in a message box, which WPF cannot open here (no user32).
        Assert.Throws<DllNotFoundException>(() => step.AutomaticActivationCommand.Execute(null));

        // After the failed call the state is unchanged: same licence selected, no activation key,
        // step not finished, and the command can still be run again.
        Assert.Same(license, step.SelectedLicense);
        Assert.Null(license.ActivationKeyBinary);
        Assert.False(step.ActivationKeyIsValid);
        Assert.False(step.ProductActivationFinished);
        Assert.True(step.AutomaticActivationCommand.CanExecute(null));
    }
}
