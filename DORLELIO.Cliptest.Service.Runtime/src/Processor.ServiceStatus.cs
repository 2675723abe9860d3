/*
 * Builds a service status report as a list of status sections: one for the service itself and its
 * license values, one listing client IDs, one per client processor with its test counters, then
 * the test, masterdata, production and receiver processors' own status, and finally a section of
 * recent log entries. Each section is a StatusMessage filled with key/value StatusDetail entries,
 * with values mostly written as strings through interpolation. The sections are appended in that
 * fixed order, and any exception stops the build but still returns the sections already added.
 */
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
        /// <summary>
        /// The JIT never inlines this method, so it keeps its own stack frame. The result is
        /// created before the try block, so a caller always gets a message, possibly with only the
        /// sections finished before an exception.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ServiceStatusMessage GetServiceStatus()
        {
            // These three locals are declared once and reassigned on each pass of the client loop
            // below.
            Counter? statusCounter;
            Counter? clientCounter;
            StatusMessage statusMessage;
            var result = new ServiceStatusMessage();

            try
            {
                var serviceStatusMessage = new StatusMessage(true, "", StatusMessageDescriptions.Service);

                // The version comes from the assembly that contains Processor; an empty string is
                // used when that assembly lookup yields null.
                serviceStatusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.ServiceVersion, Assembly.GetAssembly(typeof(Processor))?.GetName().Version.ToString() ?? ""));
                // The uptime is a TimeSpan in its default format, for example 1 day, 2 h, 3 min
                // and 4.5 s since CreationTimeStamp gives "1.02:03:04.5000000".
                serviceStatusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.ServiceUptime, $"{DateTime.UtcNow - CreationTimeStamp}"));

                // When EIKDOGHDHIHHBPLKINKMHGOKDJKDEBHNNICN is null, the service section keeps
                // Status true and carries only the version and uptime.
                if (EIKDOGHDHIHHBPLKINKMHGOKDJKDEBHNNICN != null)
                {
                    // Status is true only when neither IsDemo nor LicenseTolerated is set; for
                    // example IsDemo false with LicenseTolerated true gives false. This flag is
                    // read before Refresh is called, while the detail values below are read after
                    // it.
                    serviceStatusMessage.Status = !EIKDOGHDHIHHBPLKINKMHGOKDJKDEBHNNICN.IsDemo && !EIKDOGHDHIHHBPLKINKMHGOKDJKDEBHNNICN.LicenseTolerated;
                    EIKDOGHDHIHHBPLKINKMHGOKDJKDEBHNNICN.Refresh(TimeSpan.FromSeconds(5));
                    serviceStatusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.ServiceLicenseService, $"{EIKDOGHDHIHHBPLKINKMHGOKDJKDEBHNNICN.IsServiceLicensed}"));
                    serviceStatusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.ServiceLicenseViewClients, $"{EIKDOGHDHIHHBPLKINKMHGOKDJKDEBHNNICN.ViewClientLicenseCount}"));

                    serviceStatusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.ServiceLicenseDemo, $"{EIKDOGHDHIHHBPLKINKMHGOKDJKDEBHNNICN.IsDemo}"));
                    // The demo expiry entry is added only for a demo license, so its key is absent
                    // otherwise.
                    if (EIKDOGHDHIHHBPLKINKMHGOKDJKDEBHNNICN.IsDemo)
                    {
                        serviceStatusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.ServiceLicenseDemoValidUntil, $"{EIKDOGHDHIHHBPLKINKMHGOKDJKDEBHNNICN.DemoValidUntil}"));
                    }

                    serviceStatusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.ServiceLicenseEventing, $"{EIKDOGHDHIHHBPLKINKMHGOKDJKDEBHNNICN.IsEventingLicensed}"));
                    serviceStatusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.ServiceLicenseReporting, $"{EIKDOGHDHIHHBPLKINKMHGOKDJKDEBHNNICN.IsReportingLicensed}"));
                    serviceStatusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.ServiceLicenseMasterdataManagerExtensions, $"{EIKDOGHDHIHHBPLKINKMHGOKDJKDEBHNNICN.IsMasterDataExtensionLicensed}"));
                    serviceStatusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.ServiceLicenseDashboards, $"{EIKDOGHDHIHHBPLKINKMHGOKDJKDEBHNNICN.IsDashboardsLicensed}"));
                    serviceStatusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.ServiceClipLicenseCount, $"{EIKDOGHDHIHHBPLKINKMHGOKDJKDEBHNNICN.ClipsLicenseCount}"));

                    serviceStatusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.ServiceLicenseTolerated, $"{EIKDOGHDHIHHBPLKINKMHGOKDJKDEBHNNICN.LicenseTolerated}"));

                    // Likewise, the tolerated-until entry appears only while LicenseTolerated is
                    // true.
                    if (EIKDOGHDHIHHBPLKINKMHGOKDJKDEBHNNICN.LicenseTolerated)
                    {
                        serviceStatusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.ServiceLicenseToleratedUntil, $"{EIKDOGHDHIHHBPLKINKMHGOKDJKDEBHNNICN.LicenseToleratedUntil}"));
                    }

                    // Serials are joined with "; ", so ["A1", "B2"] becomes "A1; B2"; a null or
                    // empty collection adds no entry at all.
                    if (EIKDOGHDHIHHBPLKINKMHGOKDJKDEBHNNICN.DongleSerials != null && EIKDOGHDHIHHBPLKINKMHGOKDJKDEBHNNICN.DongleSerials.Any())
                    {
                        serviceStatusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.ServiceLicenseDongleSerial, String.Join("; ", EIKDOGHDHIHHBPLKINKMHGOKDJKDEBHNNICN.DongleSerials) ?? ""));
                    }
                }

                result.StatusMessages.Add(serviceStatusMessage);

                // For clients c1, c2 and c3 where only c2 has an initiated session, ClientsCreated
                // is "c1; c2; c3" and ClientsConnected is "c2".
                var initiatedClientsStatusMessage = new StatusMessage(true, "", StatusMessageDescriptions.Clients);

                initiatedClientsStatusMessage.StatusDetails.Add(new StatusDetail { Key = StatusDetailKeys.ClientsCreated, Value = String.Join("; ", _clientProcessors.Select(cp => cp.ClientId)) ?? "" });
                initiatedClientsStatusMessage.StatusDetails.Add(new StatusDetail { Key = StatusDetailKeys.ClientsConnected, Value = String.Join("; ", _clientProcessors.Where(cp => cp.IsSessionInitiated).Select(cp => cp.ClientId)) ?? "" });

                result.StatusMessages.Add(initiatedClientsStatusMessage);

                // One Client section is added per client processor, in the collection's
                // enumeration order, after the Clients summary.
                foreach (var clientProcessor in _clientProcessors)
                {
                    // Both counters stay null when _masterdataProcessor is null,
                    // and then every count below is written as an empty string.
                    clientCounter = _masterdataProcessor?.GetClientCounter(clientProcessor.ClientId);
                    // The user counter is looked up by both client ID and the client's Operator,
                    // so it holds that operator's figures within the client.
                    statusCounter = _masterdataProcessor?.GetUserCounter(clientProcessor.ClientId, clientProcessor.Operator);

                    // The client ID goes into the section's second argument, which is what tells
                    // the per-client sections apart.
                    var statusMessageClient = new StatusMessage(true, clientProcessor.ClientId, StatusMessageDescriptions.Client);
                    statusMessage = statusMessageClient;

                    // Client-wide counters come first: all tests, empty tests and clip tests, each
                    // followed by its IO and NIO split.
                    statusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.ClientTestsFinished, $"{clientCounter?.Tests}"));
                    statusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.ClientTestsFinishedIo, $"{clientCounter?.TestsIO}"));
                    statusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.ClientTestsFinishedNio, $"{clientCounter?.TestsNIO}"));
                    statusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.ClientEmptyTestsFinished, $"{clientCounter?.EmptyTests}"));
                    statusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.ClientEmptyTestsFinishedIo, $"{clientCounter?.EmptyTestsIO}"));
                    statusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.ClientEmptyTestsFinishedNio, $"{clientCounter?.EmptyTestsNIO}"));
                    statusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.ClientClipTestsFinished, $"{clientCounter?.ClipTests}"));
                    statusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.ClientClipTestsFinishedIo, $"{clientCounter?.ClipTestsIO}"));
                    statusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.ClientClipTestsFinishedNio, $"{clientCounter?.ClipTestsNIO}"));

                    // The same nine figures follow for the operator-level counter.
                    statusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.ClientUserTestsFinished, $"{statusCounter?.Tests}"));
                    statusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.ClientUserTestsFinishedIo, $"{statusCounter?.TestsIO}"));
                    statusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.ClientUserTestsFinishedNio, $"{statusCounter?.TestsNIO}"));
                    statusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.ClientUserEmptyTestsFinished, $"{statusCounter?.EmptyTests}"));
                    statusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.ClientUserEmptyTestsFinishedIo, $"{statusCounter?.EmptyTestsIO}"));
                    statusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.ClientUserEmptyTestsFinishedNio, $"{statusCounter?.EmptyTestsNIO}"));
                    statusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.ClientUserClipTestsFinished, $"{statusCounter?.ClipTests}"));
                    statusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.ClientUserClipTestsFinishedIo, $"{statusCounter?.ClipTestsIO}"));
                    statusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.ClientUserClipTestsFinishedNio, $"{statusCounter?.ClipTestsNIO}"));

                    // The session figures come from the client processor's own SessionCounter;
                    // when it is null, each value interpolates to an empty string.
                    statusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.ClientSessionTestsFinished, $"{clientProcessor.SessionCounter?.Tests}"));
                    statusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.ClientSessionTestsFinishedIo, $"{clientProcessor.SessionCounter?.TestsIO}"));
                    statusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.ClientSessionTestsFinishedNio, $"{clientProcessor.SessionCounter?.TestsNIO}"));
                    statusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.ClientSessionEmptyTestsFinished, $"{clientProcessor.SessionCounter?.EmptyTests}"));
                    statusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.ClientSessionEmptyTestsFinishedIo, $"{clientProcessor.SessionCounter?.EmptyTestsIO}"));
                    statusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.ClientSessionEmptyTestsFinishedNio, $"{clientProcessor.SessionCounter?.EmptyTestsNIO}"));
                    statusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.ClientSessionClipTestsFinished, $"{clientProcessor.SessionCounter?.ClipTests}"));
                    statusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.ClientSessionClipTestsFinishedIo, $"{clientProcessor.SessionCounter?.ClipTestsIO}"));
                    statusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.ClientSessionClipTestsFinishedNio, $"{clientProcessor.SessionCounter?.ClipTestsNIO}"));
                    statusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.ClientSessionCount, $"{clientProcessor.SessionCount}"));
                    // A null Operator is written as an empty string rather than omitted.
                    statusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.ClientOperator, (clientProcessor.Operator ?? "")));
                    // Unlike the other members, _testProcessor is accessed
                    // with ?. here, but the call below dereferences it directly. If it is null,
                    // that call throws and the report ends before the sub-processor and log
                    // sections.
                    statusMessage.StatusDetails.Add(new StatusDetail(StatusDetailKeys.ClientLastFinishedTestTime, $"{_testProcessor?.GetLastFinishedTestDateTime(clientProcessor.ClientId)}"));

                    result.StatusMessages.Add(statusMessage);
                }

                // The sub-processor sections follow every client section, always in the order
                // test, masterdata, production, receiver.
                result.StatusMessages.Add(_testProcessor.GetStatus());
                result.StatusMessages.Add(_masterdataProcessor?.GetStatus());
                result.StatusMessages.Add(_productionServer?.GetStatus());
                result.StatusMessages.Add(_receiverProcessor?.GetStatus());


                var statusMessageLog = new StatusMessage(true, "", StatusMessageDescriptions.Errors);

                // LatestLogs is copied with ToList before filtering, so the query runs over a
                // snapshot. Only Debug and Error entries are kept, newest first, capped at ten;
                // with 25 matching entries, the ten latest appear in descending time order.
                foreach (var logMessage in LatestLogs.ToList().Where(m => m.LogMessage.LogLevel == LogLevels.Debug || m.LogMessage.LogLevel == LogLevels.Error).OrderByDescending(m => m.LogMessage.Timestamp).Take(10).ToList())
                {
                    // Each entry's value is "Level: message", and the third argument holds the
                    // timestamp formatted with the current culture, so its text depends on the
                    // machine's culture settings.
                    statusMessageLog.StatusDetails.Add(new StatusDetail(StatusDetailKeys.ServiceLatestErrors, $"{logMessage.LogMessage.LogLevel}: {logMessage.LogMessage.Message}", logMessage.LogMessage.Timestamp.ToString(CultureInfo.CurrentCulture)));
                }

                result.StatusMessages.Add(statusMessageLog);
            }
            catch (Exception ex)
            {
                // The exception is only logged, not rethrown, so callers cannot tell a partial
                // report from a complete one except by the sections it holds.
                Logger.Log(LogLevels.Error, ex, LogDestination.Service);
            }

            return result;
        }


        #endregion
    }
}
