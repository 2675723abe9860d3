/*
 * Carries out actions triggered from outside the normal test flow: zeroing counters for one
 * workplace or for every connected client, printing a test from an XML printer setting, decoding
 * raw scanner data into messages sent to clients, and handing clip-change data to a background
 * task. A workplace is matched against each ClientProcessor's Operator in the shared
 * _clientProcessors collection, while counter and test data come from the master-data and test
 * processors. The remaining methods attach outside handlers to events of the test processor, the
 * receiver processor and this class. The counter-reset and scan handlers catch any exception and
 * log it at Info level instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Xml.Linq;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Configs;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Receiver;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Eventing;

namespace DORLELIO.Cliptest.Service.Runtime
{
	public partial class Processor : IDisposable
	{
        /// <summary>
        /// Zeroes the four counts (clip tests and empty tests, IO and NIO) of the chosen counter
        /// type for the client whose Operator equals workplace, or for every client when workplace
        /// is null or empty. It then sends each client its user and client counters.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HandleActionResetCounter(string workplace, CounterType counterType)
        {
            try
            {
                IEnumerable<ClientProcessor> clientProcessorAlias;
                // The Where query is deferred, so the Any check and the foreach below each
                // evaluate it against the collection as it is at that moment.
                if (!string.IsNullOrEmpty(workplace))
                {
                    clientProcessorAlias = this._clientProcessors.Where(client => client.Operator == workplace);
                }
                else
                {
                    clientProcessorAlias = this._clientProcessors;
                }
                // When no client matches, a warning naming the counter type is logged, plus the
                // workplace if one was given, and nothing is reset.
                if (!clientProcessorAlias.Any())
                {
                    string text = FFMGBLPLHCFAIEGJMGOENGACIKNLKCMMMMNF.COBPOEJDOJKNKNPENCNCBJLFPGOIBDIHLEEN.EBMKGLMPHJOFJCALLNLOADCFCNBEHIJPPNKH(19350) + counterType;
                    if (!string.IsNullOrEmpty(workplace))
                    {
                        text = text + FFMGBLPLHCFAIEGJMGOENGACIKNLKCMMMMNF.COBPOEJDOJKNKNPENCNCBJLFPGOIBDIHLEEN.EBMKGLMPHJOFJCALLNLOADCFCNBEHIJPPNKH(19442) + workplace;
                    }
                    Logger.Log(LogLevels.Warn, text, LogDestination.Default);
                    return;
                }
                foreach (ClientProcessor client in clientProcessorAlias)
                {
                    switch (counterType)
                    {
                        // Session counts are cleared on the ClientProcessor object itself, with no
                        // UpdateCounter call to master data.
                        case CounterType.SessionCounter:
                            client.SessionCounter.ClipTestsIO = 0;
                            client.SessionCounter.ClipTestsNIO = 0;
                            client.SessionCounter.EmptyTestsIO = 0;
                            client.SessionCounter.EmptyTestsNIO = 0;
                            break;
                        case CounterType.UserCounter:
                            {
                                // The user counter is keyed by client id and operator, and the
                                // zeroed object is written back through UpdateCounter.
                                Counter userCounter = this._masterdataProcessor.GetUserCounter(client.ClientId, client.Operator);
                                userCounter.ClipTestsIO = 0;
                                userCounter.ClipTestsNIO = 0;
                                userCounter.EmptyTestsIO = 0;
                                userCounter.EmptyTestsNIO = 0;
                                this._masterdataProcessor.UpdateCounter(userCounter);
                                break;
                            }
                        case CounterType.SerialCounter:
                            {
                                // ToList materialises this client's counters before the loop
                                // zeroes and writes back each one. The client's session counter is
                                // then cleared as well.
                                foreach (Counter serialCounter in this._masterdataProcessor.GetCounter().Where(counter => counter.ClientId == client.ClientId).ToList())
                                {
                                    serialCounter.ClipTestsIO = 0;
                                    serialCounter.ClipTestsNIO = 0;
                                    serialCounter.EmptyTestsIO = 0;
                                    serialCounter.EmptyTestsNIO = 0;
                                    this._masterdataProcessor.UpdateCounter(serialCounter);
                                }
                                client.SessionCounter.ClipTestsIO = 0;
                                client.SessionCounter.ClipTestsNIO = 0;
                                client.SessionCounter.EmptyTestsIO = 0;
                                client.SessionCounter.EmptyTestsNIO = 0;
                                break;
                            }
                        default:
                            {
                                // An unknown counter type is logged as an error and returns from
                                // the whole method. Clients after this one are left untouched, and
                                // no counters are sent.
                                Logger.Log(LogLevels.Error, FFMGBLPLHCFAIEGJMGOENGACIKNLKCMMMMNF.COBPOEJDOJKNKNPENCNCBJLFPGOIBDIHLEEN.EBMKGLMPHJOFJCALLNLOADCFCNBEHIJPPNKH(19476) + counterType + FFMGBLPLHCFAIEGJMGOENGACIKNLKCMMMMNF.COBPOEJDOJKNKNPENCNCBJLFPGOIBDIHLEEN.EBMKGLMPHJOFJCALLNLOADCFCNBEHIJPPNKH(6354), LogDestination.Default);
                                return;
                            }
                    }
                    // Runs once per client after its reset, sending the user and client counters
                    // read back from master data.
                    client.SendCounter(this._masterdataProcessor.GetUserCounter(client.ClientId, client.Operator), this._masterdataProcessor.GetClientCounter(client.ClientId));
                }
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Info, ex, LogDestination.Default);
            }
        }

        /// <summary>
        /// Looks up the workplace's current test. When there is none, it logs an error and still
        /// prints with Test.CreateEmpty, so the print setting is applied even without a test.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HandleActionPrint(string workplace, string setting)
        {
            Test test = this._testProcessor.GetTestForWorkplace(workplace);
            if (test != null)
            {
                HandleActionPrint(test, setting);
                return;
            }
            Logger.Log(LogLevels.Error, FFMGBLPLHCFAIEGJMGOENGACIKNLKCMMMMNF.COBPOEJDOJKNKNPENCNCBJLFPGOIBDIHLEEN.EBMKGLMPHJOFJCALLNLOADCFCNBEHIJPPNKH(19572) + workplace + FFMGBLPLHCFAIEGJMGOENGACIKNLKCMMMMNF.COBPOEJDOJKNKNPENCNCBJLFPGOIBDIHLEEN.EBMKGLMPHJOFJCALLNLOADCFCNBEHIJPPNKH(4724), LogDestination.Default);
            HandleActionPrint(DORLELIO.Cliptest.Base.DataTypes.Test.CreateEmpty(), setting);
        }

        /// <summary>
        /// Prints one test using a PrinterEventing deserialized from the XML in setting. A null
        /// test, an empty setting or a failed deserialization is logged at Info and returns without
        /// printing. XElement.Parse throws on malformed XML, and this method has no catch, so that
        /// exception reaches the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HandleActionPrint(Test test, string setting)
        {
            if (test == null)
            {
                Logger.Log(LogLevels.Info, FFMGBLPLHCFAIEGJMGOENGACIKNLKCMMMMNF.COBPOEJDOJKNKNPENCNCBJLFPGOIBDIHLEEN.EBMKGLMPHJOFJCALLNLOADCFCNBEHIJPPNKH(19632), LogDestination.None);
                return;
            }
            PrinterEventing printerEventing;
            if (string.IsNullOrEmpty(setting) || !Helper.TryDeserialize<PrinterEventing>(XElement.Parse(setting), out printerEventing))
            {
                Logger.Log(LogLevels.Info, FFMGBLPLHCFAIEGJMGOENGACIKNLKCMMMMNF.COBPOEJDOJKNKNPENCNCBJLFPGOIBDIHLEEN.EBMKGLMPHJOFJCALLNLOADCFCNBEHIJPPNKH(19704), LogDestination.Default);
                return;
            }
            Test last = null;
            // Combined printing pairs the test with another test from this client's history, which
            // is passed to Print as last. Otherwise last stays null.
            if (printerEventing.CombinedTestResult)
            {
                List<Test> source = this.GetHistoryTests(test.ClientId).Where(historyTest => historyTest.Id != test.Id).ToList();
                // Combined printing needs at least one history entry other than this test, else the call stops.
                if (!source.Any())
                {
                    Logger.Log(LogLevels.Warn, FFMGBLPLHCFAIEGJMGOENGACIKNLKCMMMMNF.COBPOEJDOJKNKNPENCNCBJLFPGOIBDIHLEEN.EBMKGLMPHJOFJCALLNLOADCFCNBEHIJPPNKH(19774), LogDestination.Default);
                    return;
                }
                // Sorting by Timestamp ascending and taking Last picks the newest other test. With
                // history entries at 08:00 and 09:30, the 09:30 test is used.
                last = source.Where(historyTest => historyTest.Id != test.Id).OrderBy(historyTest => historyTest.Timestamp).Last();
                // A combined print needs two tests of different Type. If the newest other test has
                // the same Type as this one, a warning is logged and nothing is printed.
                if (last.Type == test.Type)
                {
                    Logger.Log(LogLevels.Warn, FFMGBLPLHCFAIEGJMGOENGACIKNLKCMMMMNF.COBPOEJDOJKNKNPENCNCBJLFPGOIBDIHLEEN.EBMKGLMPHJOFJCALLNLOADCFCNBEHIJPPNKH(19866), LogDestination.Default);
                    return;
                }
            }
            ResultMessage rm = this.Print(printerEventing, test, last);
            // Only a non-null result with code Ok counts as success. A null result is logged as an
            // error with just the prefix text, because rm?.Message yields null.
            if (rm != null && rm.Code == ResultCode.Ok)
            {
                Logger.Log(LogLevels.Info, FFMGBLPLHCFAIEGJMGOENGACIKNLKCMMMMNF.COBPOEJDOJKNKNPENCNCBJLFPGOIBDIHLEEN.EBMKGLMPHJOFJCALLNLOADCFCNBEHIJPPNKH(254), LogDestination.None);
                return;
            }
            Logger.Log(LogLevels.Error, FFMGBLPLHCFAIEGJMGOENGACIKNLKCMMMMNF.COBPOEJDOJKNKNPENCNCBJLFPGOIBDIHLEEN.EBMKGLMPHJOFJCALLNLOADCFCNBEHIJPPNKH(20104) + rm?.Message, LogDestination.None);
        }

        /// <summary>
        /// Decodes raw scanner data with RS232Scanner.DecodeMessages, using the client's message
        /// configuration and the AddressStampingLength of its first scanner, or 0 when it has none.
        /// Each decoded message is sent to the client serialized, under ExecuteScan.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HandleActionExecuteScan(string data, string workplace)
        {
            try
            {
                // With a workplace, only the first client whose Operator matches gets the data,
                // and each message is stamped with that workplace. An unknown workplace is logged
                // as an error.
                if (!string.IsNullOrEmpty(workplace))
                {
                    ClientProcessor client = this._clientProcessors.FirstOrDefault(clientProcessor => clientProcessor.Operator == workplace);
                    if (client == null)
                    {
                        Logger.Log(LogLevels.Error, FFMGBLPLHCFAIEGJMGOENGACIKNLKCMMMMNF.COBPOEJDOJKNKNPENCNCBJLFPGOIBDIHLEEN.EBMKGLMPHJOFJCALLNLOADCFCNBEHIJPPNKH(20158) + workplace + FFMGBLPLHCFAIEGJMGOENGACIKNLKCMMMMNF.COBPOEJDOJKNKNPENCNCBJLFPGOIBDIHLEEN.EBMKGLMPHJOFJCALLNLOADCFCNBEHIJPPNKH(20204), LogDestination.Default);
                        return;
                    }
                    ScannerSetting scannerSetting = client.ClientSettings.Scanners.FirstOrDefault();
                    foreach (ScannerMessage message in RS232Scanner.DecodeMessages(data, client.ClientSettings.ScannerMessageConfiguration, scannerSetting?.AddressStampingLength ?? 0))
                    {
                        message.Workplace = workplace;
                        client.SendDataToClient(ProcessActions.ExecuteScan, Helper.Serialize<ScannerMessage>(message, false));
                    }
                    return;
                }
                // Without a workplace, the same data is decoded separately for every client under
                // its own configuration. The messages keep whatever Workplace the decoder gave
                // them.
                foreach (ClientProcessor client in this._clientProcessors)
                {
                    ScannerSetting scannerSetting = client.ClientSettings.Scanners.FirstOrDefault();
                    foreach (ScannerMessage message in RS232Scanner.DecodeMessages(data, client.ClientSettings.ScannerMessageConfiguration, scannerSetting?.AddressStampingLength ?? 0))
                    {
                        client.SendDataToClient(ProcessActions.ExecuteScan, Helper.Serialize<ScannerMessage>(message, false));
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Info, ex, LogDestination.Default);
            }
        }

        /// <summary>
        /// Starts HandleClipChange on a new task and returns at once. The task is not awaited, so
        /// its exceptions are not seen here and successive clip changes may run concurrently.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HandleActionClipChange(XElement data)
        {
            Task.Factory.StartNew(() => this.HandleClipChange(data));
        }

        /// <summary>
        /// Wires a feature provider to four events: test changes, filtered clip receipt, REST
        /// messages and scans. A null sender is ignored. Nothing is removed first, so calling this
        /// twice with the same provider makes each of its handlers run twice per event.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SubscribeForEvents(FeatureProviderBase sender)
        {
            if (sender != null)
            {
                this._testProcessor.TestChanged += sender.HandleTestChanged;
                this._receiverProcessor.FilteredClipReceived += sender.HandleFilteredClipReceived;
                this.RestMessageReceived += sender.HandleRestMessageReceived;
                this.ScanReceived += sender.HandleScanReceived;
            }
        }

        /// <summary>
        /// Removing the handler before adding it means repeated calls with the same handler do not
        /// stack further copies of it on TestChanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SubscribeTestProcessorTestChanged(EventHandler<TestChangedEventArgs> handler)
        {
            this._testProcessor.TestChanged -= handler;
            this._testProcessor.TestChanged += handler;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UnsubscribeTestProcessorTestChanged(EventHandler<TestChangedEventArgs> handler)
        {
            this._testProcessor.TestChanged -= handler;
        }

        /// <summary>
        /// Uses the same remove-then-add pattern for the collection-level event, so a repeated
        /// subscription of one handler still fires it once per change.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SubscribeTestProcessorTestsCollectionChanged(EventHandler<EventArgs> handler)
        {
            this._testProcessor.TestsCollectionChanged -= handler;
            this._testProcessor.TestsCollectionChanged += handler;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UnsubscribeTestProcessorTestsCollectionChanged(EventHandler<EventArgs> handler)
        {
            this._testProcessor.TestsCollectionChanged -= handler;
        }
    }
}
