using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Messages;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Eventing;
using DORLELIO.Cliptest.Interfaces;
using System;
using System.Diagnostics;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Runtime.Versioning;
using DORLELIO.Licensing.Core;
using System.Globalization;

namespace DORLELIO.Cliptest.Service.Runtime
{
    public partial class Processor : IDisposable
    {
        #region public methods
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ServiceStatusMessage GetServiceStatus()
        {
            Counter? statusCounter;
            Counter? clientCounter;
            StatusMessage statusMessage;
            var result = new ServiceStatusMessage();

            try
            {
                var serviceStatusMessage = new StatusMessage(true, "", StatusMessageDescriptions.ServiceDetails);

                // An empty string is reported when the assembly or its version cannot be obtained
                // through the null-conditional chain.
                serviceStatusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.VersionNumber, Assembly.GetAssembly(typeof(Processor))?.GetName().Version.ToString() ?? ""));
                // Uptime is the difference between UTC now and CreationTimeStamp, written in
                // TimeSpan's default format, e.g. "1.02:03:04.5" for one day, two hours, three
                // minutes, 4.5 seconds. This assumes CreationTimeStamp is also UTC.
                serviceStatusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.CreationTimestamp, $"{DateTime.UtcNow - CreationTimeStamp}"));

                if (EIKDOGHDHIHHBPLKINKMHGOKDJKDEBHNNICN != null)
                {
                    // Overall service status is true only for a licence that is neither demo nor
                    // tolerated. With IsDemo false and LicenseTolerated true, the status is false.
                    serviceStatusMessage.Status = !EIKDOGHDHIHHBPLKINKMHGOKDJKDEBHNNICN.IsDemo && !EIKDOGHDHIHHBPLKINKMHGOKDJKDEBHNNICN.LicenseTolerated;
                    // The status flag above is read before this Refresh, so it can reflect older
                    // licence state than the details added below it.
                    EIKDOGHDHIHHBPLKINKMHGOKDJKDEBHNNICN.Refresh(TimeSpan.FromSeconds(5));
                    serviceStatusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.Licensed, $"{EIKDOGHDHIHHBPLKINKMHGOKDJKDEBHNNICN.IsServiceLicensed}"));
                    serviceStatusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.LicenseClientCount, $"{EIKDOGHDHIHHBPLKINKMHGOKDJKDEBHNNICN.ViewClientLicenseCount}"));

                    serviceStatusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.IsDemo, $"{EIKDOGHDHIHHBPLKINKMHGOKDJKDEBHNNICN.IsDemo}"));
                    // The demo expiry is only added for demo licences, so readers must not expect
                    // that key otherwise.
                    if (EIKDOGHDHIHHBPLKINKMHGOKDJKDEBHNNICN.IsDemo)
                    {
                        serviceStatusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.DemoValidUntil, $"{EIKDOGHDHIHHBPLKINKMHGOKDJKDEBHNNICN.DemoValidUntil}"));
                    }

                    serviceStatusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.EventingLicensed, $"{EIKDOGHDHIHHBPLKINKMHGOKDJKDEBHNNICN.IsEventingLicensed}"));
                    serviceStatusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.ReportingLicensed, $"{EIKDOGHDHIHHBPLKINKMHGOKDJKDEBHNNICN.IsReportingLicensed}"));
                    serviceStatusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.MasterDataExtensionLicensed, $"{EIKDOGHDHIHHBPLKINKMHGOKDJKDEBHNNICN.IsMasterDataExtensionLicensed}"));
                    serviceStatusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.DashboardsLicensed, $"{EIKDOGHDHIHHBPLKINKMHGOKDJKDEBHNNICN.IsDashboardsLicensed}"));
                    serviceStatusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.LicensedClips, $"{EIKDOGHDHIHHBPLKINKMHGOKDJKDEBHNNICN.ClipsLicenseCount}"));

                    serviceStatusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.LicenseTolerated, $"{EIKDOGHDHIHHBPLKINKMHGOKDJKDEBHNNICN.LicenseTolerated}"));

                    // The tolerated-until key is likewise only present when the licence is
                    // tolerated.
                    if (EIKDOGHDHIHHBPLKINKMHGOKDJKDEBHNNICN.LicenseTolerated)
                    {
                        serviceStatusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.LicenseToleratedUntil, $"{EIKDOGHDHIHHBPLKINKMHGOKDJKDEBHNNICN.LicenseToleratedUntil}"));
                    }

                    // The serials detail is omitted entirely when the list is null or empty,
                    // rather than being added with an empty value.
                    if (EIKDOGHDHIHHBPLKINKMHGOKDJKDEBHNNICN.DongleSerials != null && EIKDOGHDHIHHBPLKINKMHGOKDJKDEBHNNICN.DongleSerials.Any())
                    {
                        serviceStatusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.DongleSerials, String.Join("; ", EIKDOGHDHIHHBPLKINKMHGOKDJKDEBHNNICN.DongleSerials) ?? ""));
                    }
                }

                result.StatusMessages.Add(serviceStatusMessage);

                var initiatedClientsStatusMessage = new StatusMessage(true, "", StatusMessageDescriptions.AllInitiatedClients);

                // All client IDs are joined with "; ". An empty collection yields an empty string.
                initiatedClientsStatusMessage.StatusDetails.Add(new StatusDetail { Key = StatusDetailKeys.CurrentClients, Value = String.Join("; ", LMNKNBNOLPJMPGNCJELNPHICPOIHIFLGFHID.Select(cp => cp.ClientId)) ?? "" });
                // Tracked clients are the subset whose session is initiated, e.g. "A; B; C" above
                // could give "B" here.
                initiatedClientsStatusMessage.StatusDetails.Add(new StatusDetail { Key = StatusDetailKeys.TrackedClients, Value = String.Join("; ", LMNKNBNOLPJMPGNCJELNPHICPOIHIFLGFHID.Where(cp => cp.IsSessionInitiated).Select(cp => cp.ClientId)) ?? "" });

                result.StatusMessages.Add(initiatedClientsStatusMessage);

                foreach (var clientProcessor in LMNKNBNOLPJMPGNCJELNPHICPOIHIFLGFHID)
                {
                    // Both counters stay null when KPFMBGCKKINPNCAODEIHPEPDECNPGMMMNAHK is null,
                    // and then every count below is written as an empty string.
                    clientCounter = KPFMBGCKKINPNCAODEIHPEPDECNPGMMMNAHK?.GetClientCounter(clientProcessor.ClientId);
                    // The user counter is keyed by client and its current Operator, so a change of
                    // operator switches which counter is reported.
                    statusCounter = KPFMBGCKKINPNCAODEIHPEPDECNPGMMMNAHK?.GetUserCounter(clientProcessor.ClientId, clientProcessor.Operator);

                    var statusMessageClient = new StatusMessage(true, clientProcessor.ClientId, StatusMessageDescriptions.ClientDetails);
                    statusMessage = statusMessageClient;

                    statusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.Tests, $"{clientCounter?.Tests}"));
                    statusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.TestsIO, $"{clientCounter?.TestsIO}"));
                    statusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.TestsNIO, $"{clientCounter?.TestsNIO}"));
                    statusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.EmptyTests, $"{clientCounter?.EmptyTests}"));
                    statusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.EmptyTestsIO, $"{clientCounter?.EmptyTestsIO}"));
                    statusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.EmptyTestsNIO, $"{clientCounter?.EmptyTestsNIO}"));
                    statusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.ClipTests, $"{clientCounter?.ClipTests}"));
                    statusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.ClipTestsIO, $"{clientCounter?.ClipTestsIO}"));
                    statusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.ClipTestsNIO, $"{clientCounter?.ClipTestsNIO}"));

                    statusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.UserTests, $"{statusCounter?.Tests}"));
                    statusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.UserTestsIO, $"{statusCounter?.TestsIO}"));
                    statusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.UserTestsNIO, $"{statusCounter?.TestsNIO}"));
                    statusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.UserEmptyTests, $"{statusCounter?.EmptyTests}"));
                    statusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.UserEmptyTestsIO, $"{statusCounter?.EmptyTestsIO}"));
                    statusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.UserEmptyTestsNIO, $"{statusCounter?.EmptyTestsNIO}"));
                    statusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.UserClipTests, $"{statusCounter?.ClipTests}"));
                    statusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.UserClipTestsIO, $"{statusCounter?.ClipTestsIO}"));
                    statusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.UserClipTestsNIO, $"{statusCounter?.ClipTestsNIO}"));

                    // A null SessionCounter also produces empty strings rather than zeros.
                    statusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.SessionTests, $"{clientProcessor.SessionCounter?.Tests}"));
                    statusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.SessionTestsIO, $"{clientProcessor.SessionCounter?.TestsIO}"));
                    statusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.SessionTestsNIO, $"{clientProcessor.SessionCounter?.TestsNIO}"));
                    statusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.SessionEmptyTests, $"{clientProcessor.SessionCounter?.EmptyTests}"));
                    statusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.SessionEmptyTestsIO, $"{clientProcessor.SessionCounter?.EmptyTestsIO}"));
                    statusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.SessionEmptyTestsNIO, $"{clientProcessor.SessionCounter?.EmptyTestsNIO}"));
                    statusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.SessionClipTests, $"{clientProcessor.SessionCounter?.ClipTests}"));
                    statusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.SessionClipTestsIO, $"{clientProcessor.SessionCounter?.ClipTestsIO}"));
                    statusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.SessionClipTestsNIO, $"{clientProcessor.SessionCounter?.ClipTestsNIO}"));
                    statusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.SessionCount, $"{clientProcessor.SessionCount}"));
                    statusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.Operator, (clientProcessor.Operator ?? "")));
                    // Unlike the other members, DKAIDEDDAEJBDHAEJNOJFHJNKLPGAJPEMJLF is accessed
                    // with ?. here, but the call below dereferences it directly. If it is null,
                    // that call throws and the report ends before the sub-processor and log
                    // sections.
                    statusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.LastTest, $"{DKAIDEDDAEJBDHAEJNOJFHJNKLPGAJPEMJLF?.GetLastFinishedTestDateTime(clientProcessor.ClientId)}"));

                    result.StatusMessages.Add(statusMessage);
                }

                result.StatusMessages.Add(DKAIDEDDAEJBDHAEJNOJFHJNKLPGAJPEMJLF.GetStatus());
                // When a sub-processor is null, a null entry is added to the list, so consumers of
                // StatusMessages must tolerate null items.
                result.StatusMessages.Add(KPFMBGCKKINPNCAODEIHPEPDECNPGMMMNAHK?.GetStatus());
                result.StatusMessages.Add(PKAKJOPKDFFOFBPHNKHFENBPHLEFGIAMFLIC?.GetStatus());
                result.StatusMessages.Add(JNLHIJJFPBGCKGMHBDHDLBENCPNCJHDGIFMK?.GetStatus());


                var statusMessageLog = new StatusMessage(true, "", StatusMessageDescriptions.LogDetails);

                // LatestLogs is copied with ToList before filtering, so the query runs over a
                // snapshot rather than the live collection. Only Debug and Error entries are kept,
                // newest first, capped at ten. With three matching entries, three details are
                // added, and with none the log section is still appended, empty.
                foreach (var logMessage in LatestLogs.ToList().Where(m => m.LogMessage.LogLevel == LogLevels.Debug || m.LogMessage.LogLevel == LogLevels.Error).OrderByDescending(m => m.LogMessage.Timestamp).Take(10).ToList())
                {
                    // The timestamp is formatted with the current culture, so its text differs
                    // between machines with different regional settings.
                    statusMessageLog.StatusDetails.Add(new StatusDetail(StatusDetailKeys.LastMessages, $"{logMessage.LogMessage.LogLevel}: {logMessage.LogMessage.Message}", logMessage.LogMessage.Timestamp.ToString(CultureInfo.CurrentCulture)));
                }

                result.StatusMessages.Add(statusMessageLog);
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex, LogDestination.Service);
            }

            return result;
        }


        #endregion
    }
}
