/*
 * Answers the hub's requests for this client. Service settings are read from and written to one
 * XML file under the shared settings folder. Print processor, test mode and reprint requests are
 * built from the shared _processor and returned as a DataContainer under the caller's process
 * action. Failures while writing settings come back as an error ResultMessage instead of an
 * exception.
 */
using System.Xml.Linq;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Messages;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Library.Settings;
using ServiceSettings = DORLELIO.Cliptest.Base.ServiceSettings.ServiceSettings;

namespace DORLELIO.Cliptest.Service.Runtime;

// entry points of the SignalR hub (045 SignalrSessionProcessor)
public partial class ClientProcessor
{
    /// <summary>
    /// Built the same way on every access, so the read and the write always use the same file.
    /// </summary>
    private static string ServiceSettingsFile => Path.Combine(SettingsBase.DefaultFolder, Constants.ProgrammDataCompanyFolder,
        Constants.ProgrammDataProductFolder, Constants.AppConfigServiceFolder, "ServiceSettings.xml");

    /// <summary>The service settings (address stamping mappings) beside the service settings file; empty when none were set.</summary>
    public ServiceSettings GetServiceSettings() =>
        File.Exists(ServiceSettingsFile) ? Helper.Deserialize<ServiceSettings>(XElement.Load(ServiceSettingsFile)) : new ServiceSettings();

    public ResultMessage SetServiceSettings(ServiceSettingsMessage message)
    {
        try
        {
            // Creates the missing folder chain first, so Save also works on a fresh machine;
            // CreateDirectory does nothing when the folders exist.
            Directory.CreateDirectory(Path.GetDirectoryName(ServiceSettingsFile));
            Helper.Serialize(message.Settings, false).Save(ServiceSettingsFile);
            return new ResultMessage(ResultCode.Success);
        }
        catch (Exception ex)
        {
            // Any failure, such as folder rights or serialization, becomes an error result that
            // carries the exception text.
            return new ResultMessage(ResultCode.Error, ex.Message);
        }
    }

    public DataContainer HandlePrintProcessorsRequest(ProcessActions processAction, PrintProcessorsMessage message)
    {
        var answer = new PrintProcessorsMessage();
        // One entry per available print processor; its printers, labels and configuration come
        // from three separate processor calls, each keyed by the mapping's ServiceUri.
        foreach (var mapping in _processor.GetAvailablePrintProcessors())
            answer.AvailablePrintProcessors.Add(new PrintProcessorInstance
            {
                Address = mapping.ServiceUri,
                AvailablePrinters = _processor.GetPrinters(mapping.ServiceUri),
                AvailableLabels = _processor.GetLabels(mapping.ServiceUri),
                Configuration = _processor.GetConfiguration(mapping.ServiceUri)
            });
        return new DataContainer(processAction, Helper.Serialize(answer, false));
    }

    public DataContainer HandleTestModesRequest(ProcessActions processAction, TestModesMessage message)
    {
        var answer = new TestModesMessage();
        // When the processor returns null, the answer holds an empty list rather than throwing;
        // only the name and description of each test mode are sent.
        answer.AvailableTestModes.AddRange((_processor.GetAvailableTestModes() ?? Enumerable.Empty<Base.Interfaces.ITestMode>())
            .Select(t => new TestModeInstance { Name = t.Name, Description = t.Description }));
        return new DataContainer(processAction, Helper.Serialize(answer, false));
    }

    /// <summary>Prints the test of the printout again with each printing event of this client.</summary>
    public DataContainer HandleReprintRequest(ConfirmPrintingMessage message)
    {
        // The answer echoes the request message under Reprint; only the not-found path sets an
        // explicit Result.
        var container = new DataContainer(ProcessActions.Reprint, Helper.Serialize(message, false));
        // The test is searched among all tests the processor returns, not filtered by this client.
        var test = _processor.GetAllTests().FirstOrDefault(t => t.Id == message?.PrintoutId);
        if (test == null)
        {
            container.Result = new ResultMessage(ResultCode.Error, "Printout not found");
            return container;
        }
        // Without client settings or printing events nothing is printed and the echoed container
        // is still returned; each event reaches the processor as its serialized XML text.
        foreach (var printingEvent in GetClientSettings()?.PrintingEvents ?? new())
            _processor.HandleActionPrint(test, Helper.Serialize(printingEvent, false).ToString());
        return container;
    }

    public ResultMessage RestoreMasterDataBackup(BackupMessage message) => _processor.RestoreMasterDataBackup(message);
}
