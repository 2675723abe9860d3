/*
 * Builds print-protocol records for one order from database tables, merges them into the incoming
 * XML, and returns the XML. Init must run first, because it stores the connection string that
 * every query method opens its own Entities context with. GetContent then runs a fixed sequence:
 * header lookup, step list, the latest CIP and SIP runs for the same container, the parameter
 * list, parameter rewriting, and record building. Each step fills fields that later steps read:
 * _start and _ende bound the step and parameter queries, and _headInfos and _procedureNumber
 * choose rows. Most helpers catch their own exceptions, log them, and return an empty or default
 * result instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Logger = DORLELIO.PrintProcessor.Base.Misc.Logger;

namespace DORLELIO.PrintProcessor.Extension.Beltalio {
    /// <summary>
    /// Keeps state in fields between calls, so GetContent on one instance must not run
    /// concurrently.
    /// </summary>
    public class BeltalioExtension : DORLELIO.PrintProcessor.Base.DataTypes.IPrintProcessorExtension
    {
       
        #region Variables

        /// <summary>
        /// Entity Framework connection string set by Init; it stays null if Init received no
        /// parameters.
        /// </summary>
        string _connectionString;
        /// <summary>
        /// Start of the protocol window, taken from the header's CreateTime; GetSteps and
        /// GetParameters only return rows created after it.
        /// </summary>
        DateTime _start;
        /// <summary>
        /// Latest step end time; it becomes the upper bound for GetParameters and the header end
        /// when the protocol row has none.
        /// </summary>
        DateTime _ende;
        Protocol _headInfos;
        /// <summary>
        /// True when the order number contains "CIP", "SIP" or "Derougeing"; it switches on
        /// procedure naming, phase parameters, wildcard "NONE" rows and duration checking.
        /// </summary>
        bool _isCipSipDerougeing;
        string _auftragsnummer = string.Empty;
        /// <summary>
        /// These four are reset to DateTime.MinValue on each GetContent call, so a failed lookup
        /// prints "01.01.0001 00:00:00" instead of a value left over from a previous order.
        /// </summary>
        DateTime _lastCIPEnde;
        DateTime _lastCIPStart;
        DateTime _lastSIPEnde;
        DateTime _lastSIPStart;
        string _procedureName;
        /// <summary>
        /// Parsed from the first two characters of the header order number;
        /// GetStepSpecificParameters switches on it.
        /// </summary>
        int _procedureNumber;
        /// <summary>
        /// Filled by GetGeneralInformation from the step 0 parameter row and printed in the header
        /// as Param1Wert and Param2Wert.
        /// </summary>
        string _protOperator;
        string _protAccesslevel;

        #endregion

        #region Properties

        /// <summary>
        /// Rebuilt on every GetContent call and serialized into the output under the "Records"
        /// element.
        /// </summary>
        [System.Xml.Serialization.XmlArray("Records")]
        [System.Xml.Serialization.XmlArrayItem("Record")]
        public List<Record> Records { get; set; }

        #endregion

        #region IPrintProcessorExtension Members

        /// <summary>
        /// Extension name
        /// </summary>
        public string Name
        {
            get
            {
                return "Beltalio";
            }
        }

        /// <summary>
        /// Extension description
        /// </summary>
        public string Description
        {
            get
            {
                return "Loads additional information from Beltalio database for protocol creation";
            }
        }

        /// <summary>
        /// Method for getting extended content from some adatabase
        /// </summary>
        /// <param name="content">Content to extend</param>
        /// <returns>Extended content</returns>
        public System.Xml.Linq.XElement GetContent(System.Xml.Linq.XElement content)
        {
            // Deep copy taken before anything modifies content, so the outer catch can return the
            // input as it was.
            var xContent = new System.Xml.Linq.XElement(content);

            try
            {
                // The order number is the value of the first descendant whose first attribute
                // contains "Auftragsnummer". If none matches, the value is null, the Contains
                // calls below throw, and the outer catch returns the unmodified copy.
                _auftragsnummer = content.Descendants().FirstOrDefault(d => d.FirstAttribute != null && d.FirstAttribute.Value.Contains("Auftragsnummer"))?.Value;
               
                _lastCIPEnde = DateTime.MinValue;
                _lastCIPStart = DateTime.MinValue;
                _lastSIPEnde = DateTime.MinValue;
                _lastSIPStart = DateTime.MinValue;

                _isCipSipDerougeing = _auftragsnummer.Contains("CIP") ||
                                      _auftragsnummer.Contains("SIP") ||
                                      _auftragsnummer.Contains("Derougeing");

                // The header lookup must run first: every later query reads _headInfos, and a null
                // result from a failed lookup makes the next member access throw into the outer
                // catch.
                _headInfos = GetGeneralInformation(_auftragsnummer);

                if (_isCipSipDerougeing)
                {
                    _procedureName = string.Empty;

                    // int.TryParse accepts a leading sign, so an order number beginning "40" gives
                    // 40 and one beginning "-4" gives -4. A non-numeric prefix leaves
                    // _procedureName empty, and a string shorter than two characters throws.
                    if (int.TryParse(_auftragsnummer.Substring(0, 2), out var procedureNumber))
                    {
                        _procedureName = GetProcedureInformation(procedureNumber, _headInfos.Behaeltername);
                    }
                }

                // _start must be set before GetSteps, which filters on it.
                _start = _headInfos.CreateTime;
                // Unlike the line above, this parse runs for every order type. A failed parse
                // leaves _procedureNumber at 0, which matches no case in
                // GetStepSpecificParameters.
                _ = int.TryParse(_headInfos.Auftragsnummer.Substring(0, 2), out _procedureNumber);

                var steps = GetSteps();

                // Takes the latest step end. This must come before GetParameters, whose query uses
                // _ende as its upper bound.
                _ende = steps.OrderByDescending(s => s.Ende).FirstOrDefault().Ende;

                GetLastCipInformation(_headInfos.Behaeltername);
                GetLastSipInformation(_headInfos.Behaeltername);

                // The parameters are rewritten in place before any record is built, so the records
                // show the rounded, converted and recalculated values.
                var parameters = GetParameters();
                CleanupParameters(parameters);

                Records = new System.Collections.Generic.List<Record>();

                var recordHead = new Record();
                // nameof yields the bare member name ("Artikelbezeichnung"), which is the bookmark
                // key the record item carries; the same holds for the other nameof keys below.
                recordHead.Items.Add(new RecordItem(nameof(_headInfos.Artikelbezeichnung), _headInfos.Artikelbezeichnung ?? ""));

                if (_isCipSipDerougeing)
                {
                    // The procedure name replaces the order number only when the lookup returned
                    // text. GetProcedureInformation returns empty for numbers of 0 or less, so an
                    // order starting "-4" keeps its raw order number.
                    recordHead.Items.Add(!string.IsNullOrEmpty(_procedureName)
                                         ? new RecordItem(nameof(_headInfos.Auftragsnummer), _procedureName ?? "")
                                         : new RecordItem(nameof(_headInfos.Auftragsnummer), _headInfos.Auftragsnummer ?? ""));
                }
                else
                {
                    recordHead.Items.Add(new RecordItem(nameof(_headInfos.Auftragsnummer), _headInfos.Auftragsnummer ?? ""));
                }
                
                recordHead.Items.Add(new RecordItem(nameof(_headInfos.Behaeltername), _headInfos.Behaeltername ?? ""));
                recordHead.Items.Add(new RecordItem(nameof(_headInfos.Chargennummer), _headInfos.Chargennummer ?? ""));

                // The protocol's own end time wins; the latest step end fills it only when it is
                // null.
                _headInfos.Ende ??= _ende;
                recordHead.Items.Add(new RecordItem(nameof(_headInfos.Ende), $"{_headInfos.Ende:dd.MM.yyyy HH:mm:ss}"));
                recordHead.Items.Add(new RecordItem(nameof(Bookmarks.Param1Wert), _protOperator ?? ""));
                recordHead.Items.Add(new RecordItem(nameof(Bookmarks.Param2Wert), _protAccesslevel ?? ""));

                recordHead.Items.Add(new RecordItem(nameof(_headInfos.Start), $"{_start:dd.MM.yyyy HH:mm:ss}"));
                // Enum.GetName and nameof give the same text for an enum member, so both styles in
                // this method produce identical keys.
                recordHead.Items.Add(new RecordItem(Enum.GetName(typeof(Bookmarks), Bookmarks.TableName), "HEAD"));

                Records.Add(recordHead);

                // A fixed record showing the latest CIP run for this container. It always carries
                // step number 1 and table "Schritt_1", and its start and end come from
                // GetLastCipInformation.
                var recordCip = new Record();
                recordCip.Items.Add(new RecordItem(Enum.GetName(typeof(Bookmarks), Bookmarks.Schrittnummer), $"{1}"));
                recordCip.Items.Add(new RecordItem(Enum.GetName(typeof(Bookmarks), Bookmarks.Bediener), string.Empty));
                recordCip.Items.Add(new RecordItem(Enum.GetName(typeof(Bookmarks), Bookmarks.Ende), $"{_lastCIPEnde:dd.MM.yyyy HH:mm:ss}"));
                recordCip.Items.Add(new RecordItem(Enum.GetName(typeof(Bookmarks), Bookmarks.Schrittname), string.Empty));
                recordCip.Items.Add(new RecordItem(Enum.GetName(typeof(Bookmarks), Bookmarks.Start), $"{_lastCIPStart:dd.MM.yyyy HH:mm:ss}"));
                recordCip.Items.Add(new RecordItem(Enum.GetName(typeof(Bookmarks), Bookmarks.Beschreibung), "Letzte CIP"));
                recordCip.Items.Add(new RecordItem(Enum.GetName(typeof(Bookmarks), Bookmarks.Name), string.Empty));
                recordCip.Items.Add(new RecordItem(Enum.GetName(typeof(Bookmarks), Bookmarks.Param1Einheit), string.Empty));
                recordCip.Items.Add(new RecordItem(Enum.GetName(typeof(Bookmarks), Bookmarks.Param1Name), string.Empty));
                recordCip.Items.Add(new RecordItem(Enum.GetName(typeof(Bookmarks), Bookmarks.Param1Wert), string.Empty));
                recordCip.Items.Add(new RecordItem(Enum.GetName(typeof(Bookmarks), Bookmarks.Param2Einheit), string.Empty));
                recordCip.Items.Add(new RecordItem(Enum.GetName(typeof(Bookmarks), Bookmarks.Param2Name), string.Empty));
                recordCip.Items.Add(new RecordItem(Enum.GetName(typeof(Bookmarks), Bookmarks.Param2Wert), string.Empty));
                recordCip.Items.Add(new RecordItem(Enum.GetName(typeof(Bookmarks), Bookmarks.Text), string.Empty));
                recordCip.Items.Add(new RecordItem(Enum.GetName(typeof(Bookmarks), Bookmarks.Zeitstempel), string.Empty));
                recordCip.Items.Add(new RecordItem(Enum.GetName(typeof(Bookmarks), Bookmarks.TableName), "Schritt_1"));

                Records.Add(recordCip);

                // Same layout as the CIP record, filled from GetLastSipInformation.
                var recordSip = new Record();
                recordSip.Items.Add(new RecordItem(Enum.GetName(typeof(Bookmarks), Bookmarks.Schrittnummer), $"{1}"));
                recordSip.Items.Add(new RecordItem(Enum.GetName(typeof(Bookmarks), Bookmarks.Bediener), string.Empty));
                recordSip.Items.Add(new RecordItem(Enum.GetName(typeof(Bookmarks), Bookmarks.Ende), $"{_lastSIPEnde:dd.MM.yyyy HH:mm:ss}"));
                recordSip.Items.Add(new RecordItem(Enum.GetName(typeof(Bookmarks), Bookmarks.Schrittname), string.Empty));
                recordSip.Items.Add(new RecordItem(Enum.GetName(typeof(Bookmarks), Bookmarks.Start), $"{_lastSIPStart:dd.MM.yyyy HH:mm:ss}"));
                recordSip.Items.Add(new RecordItem(Enum.GetName(typeof(Bookmarks), Bookmarks.Beschreibung), "Letzte SIP"));
                recordSip.Items.Add(new RecordItem(Enum.GetName(typeof(Bookmarks), Bookmarks.Name), string.Empty));
                recordSip.Items.Add(new RecordItem(Enum.GetName(typeof(Bookmarks), Bookmarks.Param1Einheit), string.Empty));
                recordSip.Items.Add(new RecordItem(Enum.GetName(typeof(Bookmarks), Bookmarks.Param1Name), string.Empty));
                recordSip.Items.Add(new RecordItem(Enum.GetName(typeof(Bookmarks), Bookmarks.Param1Wert), string.Empty));
                recordSip.Items.Add(new RecordItem(Enum.GetName(typeof(Bookmarks), Bookmarks.Param2Einheit), string.Empty));
                recordSip.Items.Add(new RecordItem(Enum.GetName(typeof(Bookmarks), Bookmarks.Param2Name), string.Empty));
                recordSip.Items.Add(new RecordItem(Enum.GetName(typeof(Bookmarks), Bookmarks.Param2Wert), string.Empty));
                recordSip.Items.Add(new RecordItem(Enum.GetName(typeof(Bookmarks), Bookmarks.Text), string.Empty));
                recordSip.Items.Add(new RecordItem(Enum.GetName(typeof(Bookmarks), Bookmarks.Zeitstempel), string.Empty));
                recordSip.Items.Add(new RecordItem(Enum.GetName(typeof(Bookmarks), Bookmarks.TableName), "Schritt_1"));

                Records.Add(recordSip);


                // Steps are emitted by end time, and ties are broken by step number. Each step
                // record is followed by its phase rows, then its parameter rows, and all of them
                // share the table name "Schritt_{n}".
                foreach (var step in steps.OrderBy(s => s.Ende).ThenBy(s => s.Schrittnummer))
                {
                    var record = new Record();
                    record.Items.Add(new RecordItem(nameof(Bookmarks.Schrittnummer), $"{step.Schrittnummer}"));
                    record.Items.Add(new RecordItem(nameof(Bookmarks.Bediener), step.Bediener ?? ""));
                    record.Items.Add(new RecordItem(nameof(Bookmarks.Ende), $"{step.Ende:dd.MM.yyyy HH:mm:ss}"));
                    record.Items.Add(new RecordItem(nameof(Bookmarks.Schrittname), step.Schrittname ?? ""));
                    record.Items.Add(new RecordItem(nameof(Bookmarks.Start), $"{step.Start:dd.MM.yyyy HH:mm:ss}"));
                    record.Items.Add(new RecordItem(nameof(Bookmarks.Beschreibung), string.Empty));
                    record.Items.Add(new RecordItem(nameof(Bookmarks.Name), string.Empty));
                    record.Items.Add(new RecordItem(nameof(Bookmarks.Param1Einheit), string.Empty));
                    record.Items.Add(new RecordItem(nameof(Bookmarks.Param1Name), string.Empty));
                    record.Items.Add(new RecordItem(nameof(Bookmarks.Param1Wert), string.Empty));
                    record.Items.Add(new RecordItem(nameof(Bookmarks.Param2Einheit), string.Empty));
                    record.Items.Add(new RecordItem(nameof(Bookmarks.Param2Name), string.Empty));
                    record.Items.Add(new RecordItem(nameof(Bookmarks.Param2Wert), string.Empty));
                    record.Items.Add(new RecordItem(nameof(Bookmarks.Text), string.Empty));
                    record.Items.Add(new RecordItem(nameof(Bookmarks.Zeitstempel), string.Empty));
                    record.Items.Add(new RecordItem(nameof(Bookmarks.TableName), $"Schritt_{step.Schrittnummer}"));

                    Records.Add(record);

                    // Parameters are matched to a step within a window widened by two seconds on
                    // each side. A step from 10:00:00 to 10:05:00 takes rows stamped 09:59:58
                    // through 10:05:02. In CIP/SIP/Derougeing mode, rows with order number "NONE"
                    // are kept whatever their step number.
                    var filteredParameters = _isCipSipDerougeing
                                             ? parameters.Where(p => (p.Auftragsnummer == "NONE" || p.Schrittnummer == step.Schrittnummer) &&
                                             p.Zeitstempel >= step.Start - TimeSpan.FromSeconds(2) && p.Zeitstempel <= step.Ende + TimeSpan.FromSeconds(2)).
                                             ToList()
                                             : parameters.Where(p => p.Schrittnummer == step.Schrittnummer &&
                                             p.Zeitstempel >= step.Start - TimeSpan.FromSeconds(2) &&
                                             p.Zeitstempel <= step.Ende + TimeSpan.FromSeconds(2)).
                                             ToList();

                    if (_isCipSipDerougeing)
                    {
                        // Phase rows are loaded per step with a separate query and are emitted
                        // before the ordinary parameters of that step.
                        foreach (var stepParam in GetStepSpecificParameters(step))
                        {
                            var stepParamRecord = new Record();
                            stepParamRecord.Items.Add(new RecordItem(nameof(Bookmarks.Schrittnummer), $"{step.Schrittnummer}"));
                            stepParamRecord.Items.Add(new RecordItem(nameof(Bookmarks.Beschreibung), stepParam.Beschreibung ?? ""));
                            stepParamRecord.Items.Add(new RecordItem(nameof(Bookmarks.Name), stepParam.Name ?? ""));
                            stepParamRecord.Items.Add(new RecordItem(nameof(Bookmarks.Param1Einheit), stepParam.Param1Einheit ?? ""));
                            stepParamRecord.Items.Add(new RecordItem(nameof(Bookmarks.Param1Name), stepParam.Param1Name ?? ""));
                            stepParamRecord.Items.Add(new RecordItem(nameof(Bookmarks.Param1Wert), stepParam.Param1Wert ?? ""));
                            stepParamRecord.Items.Add(new RecordItem(nameof(Bookmarks.Param2Einheit), stepParam.Param2Einheit ?? ""));
                            stepParamRecord.Items.Add(new RecordItem(nameof(Bookmarks.Param2Name), stepParam.Param2Name ?? ""));
                            stepParamRecord.Items.Add(new RecordItem(nameof(Bookmarks.Param2Wert), stepParam.Param2Wert ?? ""));
                            stepParamRecord.Items.Add(new RecordItem(nameof(Bookmarks.Text), stepParam.Text ?? ""));
                            // Only the time of day is printed for the parameter timestamp, while
                            // the step start and end keep the full date.
                            stepParamRecord.Items.Add(new RecordItem(nameof(Bookmarks.Zeitstempel), $"{stepParam.Zeitstempel:HH:mm:ss}"));
                            stepParamRecord.Items.Add(new RecordItem(nameof(Bookmarks.Bediener), step.Bediener ?? ""));
                            stepParamRecord.Items.Add(new RecordItem(nameof(Bookmarks.Ende), $"{step.Ende:dd.MM.yyyy HH:mm:ss}"));
                            stepParamRecord.Items.Add(new RecordItem(nameof(Bookmarks.Schrittname), step.Schrittname ?? ""));
                            stepParamRecord.Items.Add(new RecordItem(nameof(Bookmarks.Start), $"{step.Start:dd.MM.yyyy HH:mm:ss}"));
                            stepParamRecord.Items.Add(new RecordItem(nameof(Bookmarks.TableName), $"Schritt_{step.Schrittnummer}"));

                            Records.Add(stepParamRecord);
                        }
                    }

                    foreach (var parameter in filteredParameters.OrderBy(p => p.Zeitstempel))
                    {
                        var paramRecord = new Record();
                        paramRecord.Items.Add(new RecordItem(nameof(Bookmarks.Schrittnummer), $"{step.Schrittnummer}"));
                        paramRecord.Items.Add(new RecordItem(nameof(Bookmarks.Beschreibung), parameter.Beschreibung ?? ""));
                        paramRecord.Items.Add(new RecordItem(nameof(Bookmarks.Name), parameter.Name ?? ""));
                        paramRecord.Items.Add(new RecordItem(nameof(Bookmarks.Param1Einheit), parameter.Param1Einheit ?? ""));
                        paramRecord.Items.Add(new RecordItem(nameof(Bookmarks.Param1Name), parameter.Param1Name ?? ""));
                        paramRecord.Items.Add(new RecordItem(nameof(Bookmarks.Param1Wert), parameter.Param1Wert ?? ""));
                        paramRecord.Items.Add(new RecordItem(nameof(Bookmarks.Param2Einheit), parameter.Param2Einheit ?? ""));
                        paramRecord.Items.Add(new RecordItem(nameof(Bookmarks.Param2Name), parameter.Param2Name ?? ""));
                        paramRecord.Items.Add(new RecordItem(nameof(Bookmarks.Param2Wert), parameter.Param2Wert ?? ""));
                        paramRecord.Items.Add(new RecordItem(nameof(Bookmarks.Text), parameter.Text ?? ""));
                        paramRecord.Items.Add(new RecordItem(nameof(Bookmarks.Zeitstempel), $"{parameter.Zeitstempel:HH:mm:ss}"));
                        paramRecord.Items.Add(new RecordItem(nameof(Bookmarks.Bediener), step.Bediener ?? ""));
                        paramRecord.Items.Add(new RecordItem(nameof(Bookmarks.Ende), $"{step.Ende:dd.MM.yyyy HH:mm:ss}"));
                        paramRecord.Items.Add(new RecordItem(nameof(Bookmarks.Schrittname), step.Schrittname ?? ""));
                        paramRecord.Items.Add(new RecordItem(nameof(Bookmarks.Start), $"{step.Start:dd.MM.yyyy HH:mm:ss}"));
                        paramRecord.Items.Add(new RecordItem(nameof(Bookmarks.TableName), $"Schritt_{step.Schrittnummer}"));

                        Records.Add(paramRecord);
                    }
                }

                // The new records are serialized to one element, which is renamed so it replaces
                // the form contents under the name "Records".
                var recordNodes = PrintProcessor.Base.Misc.Helper.SerializationHelper.serialize(Records);
                recordNodes.Name = "Records";

                // Carries over the input records whose TableName item contains "Alarm", "Event" or
                // "Graph". These queries are lazy over content, so they must be enumerated by the
                // Add calls below before ReplaceNodes changes the form.
                var testRecords = content.Descendants("Record")
                    .Where(d => d.Elements().Any(e => e.FirstAttribute.Value.Equals("TableName") && e.Value.Contains("Alarm")));
                var eventRecords = content.Descendants("Record")
                    .Where(d => d.Elements().Any(e => e.FirstAttribute.Value.Equals("TableName") && e.Value.Contains("Event")));
                var graphRecords = content.Descendants("Record")
                    .Where(d => d.Elements().Any(e => e.FirstAttribute.Value.Equals("TableName") && e.Value.Contains("Graph")));

                // LINQ to XML clones elements that already have a parent when they are added, so
                // the carried-over records survive the ReplaceNodes call that follows.
                recordNodes.Add(testRecords);
                recordNodes.Add(eventRecords);
                recordNodes.Add(graphRecords);

                // Only the first "Form" element is changed, and content is changed in place. When
                // there is no Form, content comes back without the new records.
                content.Descendants("Form").FirstOrDefault()?.ReplaceNodes(recordNodes);

                try
                {
                    // Each call names a dump file after the order number and the current file
                    // time, so repeated runs for one order do not overwrite each other.
                    var filename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BeltalioExtension", $"content_{_auftragsnummer}_{DateTime.Now.ToFileTime()}.xml");
                    Logger.Log(Base.DataTypes.Enums.LogLevels.Info, "Try to write file " + filename);
                   
                    // Cleanup runs before the directory check. If the directory is missing,
                    // GetFiles throws and Cleanup logs an error, but no dump is written.
                    CleanupXmlFiles();

                    if (Directory.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BeltalioExtension")))
                    {
                        // The dump is written only if the folder already exists. A write error is
                        // logged and does not affect the returned content.
                        File.WriteAllText(filename, content.ToString());
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log(Base.DataTypes.Enums.LogLevels.Error, "Error writing content file for Beltalio extension.", ex);
                }

                return content;
            }
            catch (Exception ex)
            {
                Logger.Log(Base.DataTypes.Enums.LogLevels.Error, "Error writing content file for Beltalio extension.", ex);

                return xContent;
            }
        }

        /// <summary>
        /// Deletes every file in the dump folder whose last access time is more than 60 days before
        /// now, whatever its extension. Errors are logged and not rethrown.
        /// </summary>
        private static void CleanupXmlFiles()
        {
            /* Löschen aller .xml Dateien, die älter als 60 Tage sind */

            try
            {
                foreach (var file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BeltalioExtension")))
                {
                    FileInfo info = new FileInfo(file);
                    if (info.LastAccessTime < DateTime.Now.AddDays(-60))
                    {
                        info.Delete();
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log(Base.DataTypes.Enums.LogLevels.Error, "Error cleaning xml files.", ex);
            }
        }

        /// <summary>
        /// Extension initialization
        /// </summary>
        /// <param name="parameters">List of parameters</param>
        public void Init(List<string> parameters)
        {
            // An empty list leaves _connectionString null. Each later query then fails inside its
            // own try block and returns an empty or default result.
            if (!parameters.Any())
            {
                Logger.Log(Base.DataTypes.Enums.LogLevels.Error, "Error initializing beltalio extension - parameter missing.");
                return;
            }

            // Only the first parameter is used, as a SQL Server connection string.
            var connectionString = parameters.First();

            if (!connectionString.Contains("Application Name"))
            {
                connectionString = $"{connectionString};Application Name=\"{typeof(BeltalioExtension).Assembly.GetName().Name} V{typeof(BeltalioExtension).Assembly.GetName().Version}\"";
            }
            
            var builder = new System.Data.SqlClient.SqlConnectionStringBuilder(connectionString);
            var assemblyName = System.Reflection.Assembly.GetCallingAssembly().GetName();
            // The builder overwrites ApplicationName with the calling assembly's name and version,
            // whatever value the string carried before.
            builder.ApplicationName = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} V{1}", assemblyName.Name, assemblyName.Version);
            string newConnectionString = builder.ToString();

            // Wraps the SQL string in an Entity Framework connection string whose model metadata
            // is read from embedded resources (csdl, ssdl, msl).
            var dbConnectionString = new System.Data.Entity.Core.EntityClient.EntityConnectionStringBuilder
            {
                Provider = "System.Data.SqlClient",
                ProviderConnectionString = newConnectionString,
                Metadata = @"res://*/HASModel.csdl
                                |res://*/HASModel.ssdl
                                |res://*/HASModel.msl"
            };

            _connectionString = dbConnectionString.ToString();
        }

        #endregion



        #region PublicHelperMethods

        /// <summary>
        /// Returns the steps of the header order created after _start with a step number above 1.
        /// Steps 0 and 1 are left out here; step 1 slots are filled by the fixed CIP and SIP
        /// records. Returns an empty list on error.
        /// </summary>
        public List<Step> GetSteps()
        {
            try
            {
               using Entities entities = new Entities(_connectionString);

                // Finden Sie alle Schritte mit dem Auftrag "_headInfos.Auftragsnummer"
                var steps = entities.Step.Where(s => s.Auftragsnummer.Equals(_headInfos.Auftragsnummer) && s.CreateTime > _start && s.Schrittnummer > 1).ToList();

                // In CIP/SIP/Derougeing mode, step numbers configured for dismissal are removed. A
                // StepsConfig row matches if it names this container, for any procedure or phase
                // flag, or if it is a "%" wildcard row for this procedure number with IsPhase
                // false.
                if (_isCipSipDerougeing)
                {
                    // Extrahieren Sie die Prozedurnummer aus "_headInfos.Auftragsnummer"
                    if (int.TryParse(_headInfos.Auftragsnummer.Substring(0, 2), out var prozedurNumber))
                    {
                        // Finden Sie die zu überspringenden Schritte
                        var stepsToDismiss = entities.StepsConfig.Where(sc => sc.Behaeltername.Equals(_headInfos.Behaeltername) || (sc.Behaeltername.Equals("%") && sc.Prozedurnummer == prozedurNumber && sc.IsPhase == false)).Select(sc => sc.Schrittnummer);

                        // Entfernen Sie alle Schritte, deren Schrittnummer in "stepsToDismiss" enthalten ist
                        steps.RemoveAll(s => stepsToDismiss.Contains(s.Schrittnummer));
                    }
                }

                // stepsToDismiss is a deferred query that runs while RemoveAll executes, so it has
                // to be used inside the using block while the context is still open.
                return steps;
            }
            catch (Exception ex)
            {
                Logger.Log(Base.DataTypes.Enums.LogLevels.Error, "Exception during GetSteps(): " + ex.Message, ex);

                return new List<Step>();
            }
        }

        /// <summary>
        /// Returns parameters of this order or of "NONE" for the same container, excluding "Phase"
        /// rows, with CreateTime strictly between _start and _ende. Phase rows are fetched per step
        /// by GetStepSpecificParameters instead.
        /// </summary>
        public List<Parameter> GetParameters()
        {
            try
            {
                using Entities entities = new Entities(_connectionString);

                return entities.Parameter.Where(p => (p.Auftragsnummer.Equals(_headInfos.Auftragsnummer) || p.Auftragsnummer.Equals("NONE")) && p.Behaeltername.Equals(_headInfos.Behaeltername) && p.Param1Name.Equals("Phase") == false && p.CreateTime > _start && p.CreateTime < _ende).ToList();
            }
            catch (Exception ex)
            {
                Logger.Log(Base.DataTypes.Enums.LogLevels.Error, "Exception during GetParameters(): " + ex.Message, ex);

                return new List<Parameter>();
            }
        }

        /// <summary>
        /// Returns phase rows for one step, but only for procedure numbers -4, 40, 50 and 80, and
        /// only when the step name contains the matching phase tag. Every other case returns an
        /// empty list.
        /// </summary>
        public List<Parameter> GetStepSpecificParameters(Step step)
        {
            try
            {
                using Entities entities = new Entities(_connectionString);

                var parameters = new List<Parameter>();

                // Unlike GetSteps, the wildcard branch here selects configuration rows with
                // IsPhase true. Any phase row whose step number appears in that set is excluded.
                var stepsPhaseToDismiss = entities.StepsConfig.Where(sc => sc.Behaeltername.Equals(_headInfos.Behaeltername) || (sc.Behaeltername.Equals("%") && sc.Prozedurnummer == _procedureNumber && sc.IsPhase == true)).Select(sc => sc.Schrittnummer);

                switch (_procedureNumber)
                {
                    case -4:
                        {
                            if (step.Schrittname.Contains("PH37"))
                            {
                                // Phase rows are selected by "NONE" order number, same container,
                                // Param1Name "Phase", a Param2Name containing the phase number,
                                // and a CreateTime within the step's start and end, both ends
                                // inclusive.
                                parameters = entities.Parameter.Where(p => p.Auftragsnummer.Equals("NONE") && p.Behaeltername.Equals(_headInfos.Behaeltername) && p.Param1Name.Equals("Phase") && p.Param2Name.Contains("37") && p.CreateTime >= step.Start && p.CreateTime <= step.Ende && stepsPhaseToDismiss.Contains(p.Schrittnummer) == false).ToList();

                            }
                            break;
                        }
                    case 40:
                        {
                            // Procedure 40 covers two phases: either tag in the step name pulls
                            // rows for both 40 and 41.
                            if (step.Schrittname.Contains("PH40") || step.Schrittname.Contains("PH41"))
                            {
                                parameters = entities.Parameter.Where(p => p.Auftragsnummer.Equals("NONE") && p.Behaeltername.Equals(_headInfos.Behaeltername) && p.Param1Name.Equals("Phase") && (p.Param2Name.Contains("40") || p.Param2Name.Contains("41")) && p.CreateTime >= step.Start && p.CreateTime <= step.Ende && stepsPhaseToDismiss.Contains(p.Schrittnummer) == false).ToList();
                            }

                            break;
                        }
                    case 50:
                        {
                            if (step.Schrittname.Contains("PH50"))
                            {
                                parameters = entities.Parameter.Where(p => p.Auftragsnummer.Equals("NONE") && p.Behaeltername.Equals(_headInfos.Behaeltername) && p.Param1Name.Equals("Phase") && p.Param2Name.Contains("50") && p.CreateTime >= step.Start && p.CreateTime <= step.Ende && stepsPhaseToDismiss.Contains(p.Schrittnummer) == false).ToList();

                            }

                            break;
                        }
                    case 80:
                        {
                            if (step.Schrittname.Contains("PH80"))
                            {
                                parameters = entities.Parameter.Where(p => p.Auftragsnummer.Equals("NONE") && p.Behaeltername.Equals(_headInfos.Behaeltername) && p.Param1Name.Equals("Phase") && p.Param2Name.Contains("80") && p.CreateTime >= step.Start && p.CreateTime <= step.Ende && stepsPhaseToDismiss.Contains(p.Schrittnummer) == false).ToList();
                            }
                            break;
                        }
                }
                return parameters;
            }
            catch (Exception ex)
            {
                Logger.Log(Base.DataTypes.Enums.LogLevels.Error, "Exception during GetParameters(): " + ex.Message, ex);

                return new List<Parameter>();
            }
        }


        /// <summary>
        /// Rewrites the parameter list in place. It rounds measured values, converts durations,
        /// derives WFI dosing shares and amounts, and finally drops step 999 rows. Any exception
        /// stops the remaining steps, so rows from step 999 can survive a failure earlier in the
        /// method.
        /// </summary>
        void CleanupParameters(List<Parameter> parameters)
        {
            try
            {
                // Only rows with the listed units whose setpoint has no "±" tolerance are rounded.
                // Commas become points so invariant parsing works. For example, "12,3456" becomes
                // 12.35, which is written back using the current culture.
                foreach (var envParam in parameters.Where(p => (p.Param1Einheit.Equals("pH") || p.Param1Einheit.Equals("kg") || p.Param1Einheit.Equals("U/min") || p.Param1Einheit.Equals("°C") || p.Param1Einheit.Equals("bar")) && !p.Param1Wert.Contains("±")))
                {
                    if (double.TryParse(envParam.Param2Wert.Replace(',', '.'), System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.InvariantInfo, out var value))
                    {
                        envParam.Param2Wert = $"{Math.Round(value, 2)}";
                    }
                    if (double.TryParse(envParam.Param1Wert.Replace(',', '.'), System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.InvariantInfo, out value))
                    {
                        envParam.Param1Wert = $"{Math.Round(value, 2)}";
                    }
                }

                // CIP/SIP/Derougeing durations are stored as integer milliseconds and are
                // converted and checked against the setpoint. Other orders store minute durations
                // as time text.
                if (_isCipSipDerougeing)
                {
                    ValidateDurations(parameters, "min");
                    ValidateDurations(parameters, "s");
                }
                else
                {
                    foreach (var durationParam in parameters.Where(p => p.Param1Einheit.Equals("min")))
                    {
                        // Only the minute component is kept. "00:45:00" becomes "45", and
                        // "01:15:00" becomes "15".
                        if (DateTime.TryParse(durationParam.Param2Wert, out var value))
                        {
                            durationParam.Param2Wert = $"{value.Minute}";
                        }
                    }
                }

                // Replaces the actual value of the first-dosing share with the percentage of the
                // step 60 "Menge WFI 15°C" actual against its setpoint. For setpoint "200±5" and
                // actual "150", 150*100/200 gives 75. First throws if no amount row exists, which
                // ends the cleanup.
                foreach (var drParam in parameters.Where(p => p.Schrittnummer == 60 && p.Beschreibung.Contains("Anteil WFI Menge bei 1. Dosierung")))
                {
                    var wfi15 = parameters.First(p => p.Schrittnummer == 60 && p.Beschreibung.Contains("Menge WFI 15°C"));

                    var originalValue = wfi15.Param1Wert;

                    // Adds a zero tolerance so the Split below always has a first part to parse.
                    if (!originalValue.Contains('±'))
                        originalValue += "±0";

                    var wfi15Soll = originalValue.Split('±')[0].Replace(',', '.');
                    var wfi15Ist = wfi15.Param2Wert.Replace(',', '.');

                    if (double.TryParse(wfi15Soll, System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.InvariantInfo, out var value1) &&
                        double.TryParse(wfi15Ist, System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.InvariantInfo, out var value2))
                    {
                        drParam.Param2Wert = $"{Math.Round(value2 * 100 / value1, 0)}";
                    }
                }

                // Same calculation as above for the second dosing at step 180.
                foreach (var drParam in parameters.Where(p => p.Schrittnummer == 180 && p.Beschreibung.Contains("Anteil WFI Menge bei 2. Dosierung")))
                {
                    var wfi15 = parameters.First(p => p.Schrittnummer == 180 && p.Beschreibung.Contains("Menge WFI 15°C"));

                    var originalValue = wfi15.Param1Wert;

                    if (!originalValue.Contains('±'))
                        originalValue += "±0";

                    var wfi15Soll = originalValue.Split('±')[0].Replace(',', '.');
                    var wfi15Ist = wfi15.Param2Wert.Replace(',', '.');

                    if (double.TryParse(wfi15Soll, System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.InvariantInfo, out var value1) &&
                        double.TryParse(wfi15Ist, System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.InvariantInfo, out var value2))
                    {
                        drParam.Param2Wert = $"{Math.Round(value2 * 100 / value1, 0)}";
                    }
                }

                // Sonderlocke Dosierung WFI 1 und WFI 2

                var wfi15Param1Wert = parameters.FirstOrDefault(p => p.Schrittnummer == 60 && p.Beschreibung.Contains("Anteil WFI Menge bei 1. Dosierung"))?.Param1Wert;
                // The second-dosing share setpoint becomes 100 minus the first share setpoint, and
                // its tolerance is kept. A first share of "30±2" turns "x±3" into "70±3". A second
                // setpoint without "±" is left unchanged.
                var wfi15Param2Param = parameters.FirstOrDefault(p => p.Schrittnummer == 180 && p.Beschreibung.Contains("Anteil WFI Menge bei 2. Dosierung"));

                if (!string.IsNullOrEmpty(wfi15Param1Wert) && wfi15Param2Param != null && double.TryParse(wfi15Param1Wert.Split('±')[0].Replace(',', '.'), System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.InvariantInfo, out var param1))
                {
                    if (wfi15Param2Param.Param1Wert.Contains('±'))
                    {
                        wfi15Param2Param.Param1Wert = string.Format("{0}±{1}", 100 - param1, wfi15Param2Param.Param1Wert.Split('±')[1]);
                    }
                }

                // The step 60 amount setpoint is scaled by the share: "200±5" with share 30 gives
                // 200/100*30 = 60, so "60±5". This runs after the percentage loop above, which
                // therefore used the unscaled setpoint.
                var wfi15Param1 = parameters.FirstOrDefault(p => p.Schrittnummer == 60 && p.Beschreibung.Contains("Menge WFI 15°C"));
                wfi15Param1Wert = parameters.FirstOrDefault(p => p.Schrittnummer == 60 && p.Beschreibung.Contains("Anteil WFI Menge bei 1. Dosierung"))?.Param1Wert;
                if (wfi15Param1 != null && !string.IsNullOrEmpty(wfi15Param1Wert) && double.TryParse(wfi15Param1.Param1Wert.Split('±')[0].Replace(',', '.'), System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.InvariantInfo, out var param2)
                                       && double.TryParse(wfi15Param1Wert.Split('±')[0].Replace(',', '.'), System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.InvariantInfo, out var param3))
                {
                    var restValue = (param2 / 100) * param3;
                    // The tolerance after the ± sign is kept, and an amount without one stays
                    // without a tolerance.
                    wfi15Param1.Param1Wert = wfi15Param1.Param1Wert.Contains('±') ? $"{Math.Round(restValue, 0)}±{wfi15Param1.Param1Wert.Split('±')[1]}" : $"{Math.Round(restValue, 0)}";
                }

                // Uses the second share setpoint already rewritten to 100 minus the first share,
                // so with an amount of "200±5" and a first share of 30 the result is "140±5".
                var wfi15Param2 = parameters.FirstOrDefault(p => p.Schrittnummer == 180 && p.Beschreibung.Contains("Menge WFI 15°C"));
                wfi15Param1Wert = parameters.FirstOrDefault(p => p.Schrittnummer == 180 && p.Beschreibung.Contains("Anteil WFI Menge bei 2. Dosierung"))?.Param1Wert;
                if (wfi15Param2 != null && !string.IsNullOrEmpty(wfi15Param1Wert) && double.TryParse(wfi15Param2.Param1Wert.Split('±')[0].Replace(',', '.'), System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.InvariantInfo, out var param4)
                                       && double.TryParse(wfi15Param1Wert.Split('±')[0].Replace(',', '.'), System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.InvariantInfo, out var param5))
                {
                    var restValue = (param4 / 100) * param5;
                    wfi15Param2.Param1Wert = wfi15Param2.Param1Wert.Contains('±') ? $"{Math.Round(restValue, 0)}±{wfi15Param2.Param1Wert.Split('±')[1]}" : $"{Math.Round(restValue, 0)}";
                }

                // Step 999 rows act only as fallback duration readings for ValidateDurations, so
                // they are removed after it has run and never reach the records.
                parameters.RemoveAll(p => p.Schrittnummer == 999);
            }
            catch (Exception ex)
            {
                Logger.Log(Base.DataTypes.Enums.LogLevels.Error, "Exception during CleanupParameters(): " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Converts millisecond readings into the given unit and checks them against the setpoint.
        /// Param2Wert must hold the reading in milliseconds and Param1Wert the setpoint in whole
        /// units; rows where either is not an integer are left as they are.
        /// </summary>
        void ValidateDurations(List<Parameter> parameters, string unit)
        {
            try
            {
                int unitValue = 1000; // 1000ms = 1s default

                if (unit.Equals("min"))
                    unitValue = 60 * 1000;

                foreach (var param in parameters.Where(p => p.Param1Einheit.Equals(unit)))
                {
                    if (int.TryParse(param.Param2Wert, out var value1) && int.TryParse(param.Param1Wert, out var value2))
                    {
                        // Integer division happens before the cast, so the result is truncated.
                        // For "s", a reading of 29500 gives (29501)/1000 = 29. For "min", a
                        // reading of 59999 gives 60000/60000 = 1.
                        var value = Math.Floor((double)((value1 + 1) / unitValue));

                        param.Param2Wert = $"{(double)value}";

                        // A value below the setpoint triggers a search of step 999 rows from the
                        // same container within the protocol window. The search range is twice the
                        // setpoint on each side of this row's timestamp.
                        if (value < value2)
                        {
                            var criticalParameters = parameters.Where(p => p.Schrittnummer == 999 && p.Behaeltername == param.Behaeltername &&
                                                                           p.Zeitstempel < _ende && p.Zeitstempel > _start);

                            DateTime? endRangeTimestamp = _ende;
                            DateTime? startRangeTimestamp = _start;

                            if (unit.Equals("min"))
                            {
                                endRangeTimestamp = param.Zeitstempel + TimeSpan.FromMinutes(value2 * 2);
                                startRangeTimestamp = param.Zeitstempel - TimeSpan.FromMinutes(value2 * 2);
                            }
                            else if (unit.Equals("s"))
                            {
                                endRangeTimestamp = param.Zeitstempel + TimeSpan.FromSeconds(value2 * 2);
                                startRangeTimestamp = param.Zeitstempel - TimeSpan.FromSeconds(value2 * 2);
                            }

                            // Candidates are tried nearest first. The first one whose converted
                            // value reaches the setpoint replaces the reading. With setpoint 30 s,
                            // a candidate of 31000 ms gives 31, so Param2Wert becomes "31". If no
                            // candidate qualifies, the truncated value stays.
                            foreach (var criticalParameter in criticalParameters.Where(p => p.Zeitstempel < endRangeTimestamp &&
                                                                               p.Zeitstempel > startRangeTimestamp).OrderBy(p => Math.Abs((p.Zeitstempel - param.Zeitstempel).Value.Ticks)))
                            {
                                if (int.TryParse(criticalParameter.Param1Wert, out var value3))
                                {
                                    var realValue = Math.Floor((double)((value3 + 1) / unitValue));
                                    if (realValue >= value2)
                                    {
                                        param.Param2Wert = $"{(double)realValue}";
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log(Base.DataTypes.Enums.LogLevels.Error, "Exception during ValidateDurations(Unit: " + unit + "): " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Loads the protocol row for the order number and also stores the step 0 parameter row's
        /// Param1Wert and Param2Wert. Returns null when no protocol row exists or the query fails.
        /// </summary>
        public Protocol GetGeneralInformation(string orderNumber)
        {
            try
            {
               using Entities entities = new Entities(_connectionString);

                var headInfos = entities.Protocol.First(p => p.Auftragsnummer.Equals(orderNumber));

                var operatorInfo = entities.Parameter.FirstOrDefault(p => p.Auftragsnummer.Equals(orderNumber) && p.Behaeltername.Equals(headInfos.Behaeltername) && p.Schrittnummer == 0);

                _protOperator = operatorInfo?.Param1Wert;
                _protAccesslevel = operatorInfo?.Param2Wert;

                return headInfos;
            }
            catch (Exception ex)
            {
                Logger.Log(Base.DataTypes.Enums.LogLevels.Error, "Exception during GetGeneralInformation(): " + ex.Message, ex);

                return null;
            }
        }

        /// <summary>
        /// Takes the newest step by CreateTime whose order number contains "CIP" for this
        /// container, and uses its end time. The start time is taken from the lowest-numbered step
        /// of that same order. If nothing matches, First throws, the error is logged, and the
        /// fields keep the MinValue set by GetContent.
        /// </summary>
        public bool GetLastCipInformation(string behaelterName)
        {
            try
            {
               using Entities entities = new Entities(_connectionString);

                var lastCipStep = entities.Step.OrderByDescending(s => s.CreateTime).First(s => s.Auftragsnummer.Contains("CIP") && s.Behaeltername.Equals(behaelterName));

                _lastCIPEnde = lastCipStep.Ende;
                _lastCIPStart = entities.Step.OrderBy(s => s.Schrittnummer).First(s => s.Auftragsnummer.Equals(lastCipStep.Auftragsnummer)).Start;

                return true;
            }
            catch (Exception ex)
            {
                Logger.Log(Base.DataTypes.Enums.LogLevels.Error, "Exception during GetGeneralInformation(): " + ex.Message, ex);

                return false;
            }
        }

        /// <summary>
        /// Same lookup as GetLastCipInformation, using order numbers containing "SIP".
        /// </summary>
        public bool GetLastSipInformation(string behaelterName)
        {
            try
            {
               using Entities entities = new Entities(_connectionString);

                var lastSipStep = entities.Step.OrderByDescending(s => s.CreateTime).First(s => s.Auftragsnummer.Contains("SIP") && s.Behaeltername.Equals(behaelterName));

                _lastSIPEnde = lastSipStep.Ende;
                _lastSIPStart = entities.Step.OrderBy(s => s.Schrittnummer).First(s => s.Auftragsnummer.Equals(lastSipStep.Auftragsnummer)).Start;

                return true;
            }
            catch (Exception ex)
            {
                Logger.Log(Base.DataTypes.Enums.LogLevels.Error, "Exception during GetGeneralInformation(): " + ex.Message, ex);
            }

            return false;
        }

        /// <summary>
        /// Returns the name of the first procedure with this number whose container is this one or
        /// the "%" wildcard. Returns null if none matches, and empty for numbers of 0 or less or on
        /// error.
        /// </summary>
        public string GetProcedureInformation(int procedureNumber, string behaelterName)
        {
            try
            {
                if (procedureNumber <= 0)
                    return string.Empty;

               using Entities entities = new Entities(_connectionString);

                var procedure = entities.Procedures.FirstOrDefault(p => p.Nummer == procedureNumber && (p.Behaeltername.Equals(behaelterName) || p.Behaeltername.Equals("%")));

                return procedure?.Name;
            }
            catch (Exception ex)
            {
                Logger.Log(Base.DataTypes.Enums.LogLevels.Error, "Exception during GetGeneralInformation(): " + ex.Message, ex);
            }

            return string.Empty;
        }

        #endregion
    }
}
