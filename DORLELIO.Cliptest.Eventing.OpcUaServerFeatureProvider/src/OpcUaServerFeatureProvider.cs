/*
 * Publishes a configurable set of values through an OPC UA server and links them to the eventing
 * capabilities. The constructor loads the settings, and InitCapabilities parses the tag
 * configuration XML with GetNodesAndChangeConfig and builds the capability list. Start runs on a
 * background task and subscribes to the capabilities' events; StartServer, raised by an
 * ActionStart or by AutoStart, rebuilds Nodes and creates the DataAccessServer. Action data goes
 * through Cap_UpdateValues and write requests through OutputAction_WriteValue into WriteTagValue,
 * while server-side changes come back through _server_ValueChanged. Nodes and _server are shared
 * by all these paths, and Stop unhooks what Start and StartServer hooked.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DORLELIO.UA.Opc.Server.DataAccess.DataAccess;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Messages;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Eventing.Interfaces;
using DORLELIO.Cliptest.Eventing.OpcUaServerFeatureProvider.Actions;
using DORLELIO.Cliptest.Eventing.OpcUaServerFeatureProvider.Configuration;
using Opc.Ua.Server;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml.Linq;
using DORLELIO.Library.Settings;
using UnderlyingSystem = DORLELIO.UA.Opc.Server.DataAccess.UnderlyingSystem;

namespace DORLELIO.Cliptest.Eventing.OpcUaServerFeatureProvider
{
    public class OpcUaServerFeatureProvider : FeatureProviderBase
    {
        public static string FeatureProviderName = "Opc Ua Server";
        public static string FeatureProviderDescription = "Standard Opc Ua Server";

        /// <summary>
        /// Created on the first read of ConfigurationControl and reused after that, so the view
        /// keeps the same view model for the provider's whole lifetime.
        /// </summary>
        private System.Windows.Controls.UserControl _configurationControl;

        public static Guid FeatureProviderGuid => FeatureProviderIdentifiers.OpcUaServer;

        /// <summary>
        /// Null until StartServer first runs. Every write path checks it and returns early while it
        /// is null.
        /// </summary>
        private DataAccessServer _server;

        public sealed override Guid Id => FeatureProviderGuid;
        public sealed override string Name => FeatureProviderName;
        public sealed override string Description => FeatureProviderDescription;

        /// <summary>
        /// A cast view of the base Configuration. It is null if Configuration holds some other
        /// settings type, and Start reads AutoStart and StartServer reads Port through it.
        /// </summary>
        private ProviderConfiguration _configuration => Configuration as ProviderConfiguration;

        private ProviderConfigurationViewModel _configurationViewModel =>
            ConfigurationViewModel as ProviderConfigurationViewModel;

        public System.Windows.Controls.UserControl ConfigurationControl =>
            _configurationControl ?? (_configurationControl = new ProviderConfigurationView(_configurationViewModel));

        /// <summary>
        /// Raised from _server_ValueChanged after a server-side change has been copied into the
        /// matching Node.
        /// </summary>
        public event EventHandler<WriteValueEventArgs> ItemChanged;

        protected void OnItemChanged(WriteValueEventArgs args)
        {
            ItemChanged?.Invoke(this, args);
        }

        /// <summary>
        /// Starts empty and is replaced only in StartServer, so lookups by name find nothing until
        /// the server has been started at least once.
        /// </summary>
        public IEnumerable<Node> Nodes { get; private set; }

        public OpcUaServerFeatureProvider(Guid instanceId, string instanceName) : base(instanceId, instanceName)
        {
            Nodes = new List<Node>();

            // The configuration is loaded before the view model and capabilities are built,
            // because both depend on it. LoadConfiguration has already replaced an empty tag
            // configuration with the default one.
            var config = LoadConfiguration();

            var viewModel = new ProviderConfigurationViewModel(config);

            viewModel.TagConfigurationChanged += Model_TagConfigurationChanged;

            ConfigurationViewModel = viewModel;

            // Capabilities are built from the loaded config before Configuration is assigned, so
            // InitCapabilities works only on its argument.
            InitCapabilities(config);

            Configuration = config;
        }

        /// <summary>
        /// e.Value carries the edited tag configuration as XML text; text that fails to parse falls
        /// back to the default configuration. Only the item names known to the item-changed and
        /// write-value capabilities are refreshed. Nodes and the running server keep the previous
        /// set until StartServer runs again.
        /// </summary>
        private void Model_TagConfigurationChanged(object sender, WriteValueEventArgs e)
        {
            var nodes = GetNodesAndChangeConfig(GetOrDefaultTagConfiguration(e.Value), out var _);

            foreach (var eventItemChanged in Capabilities.OfType<EventItemChanged>())
            {
                eventItemChanged.UpdateNodes(nodes.Select(n => n.Name));
            }
            foreach (var eventItemChanged in Capabilities.OfType<ActionWriteValue>())
            {
                eventItemChanged.UpdateNodes(nodes.Select(n => n.Name));
            }
        }

        /// <summary>
        /// Rebuilds the capability list from the saved per-capability configurations. Settings of
        /// any type other than ProviderConfiguration leave the list untouched.
        /// </summary>
        protected override void InitCapabilities(SettingsBase settings)
        {
            if (!(settings is ProviderConfiguration config))
                return;

            var nodes = GetNodesAndChangeConfig(GetOrDefaultTagConfiguration(config.TagConfiguration), out var _);

            Capabilities?.Clear();

            // Order of addition sets the order of Capabilities: item-changed events first, then
            // write-value, start and update-values actions.
            Capabilities.AddRange(CreateOrDefaultWithConfig<EventItemChanged, ItemChangedConfiguration>(config.ItemChangedConfigurations));
            Capabilities.AddRange(CreateOrDefaultWithConfig<ActionWriteValue, WriteValueConfiguration>(config.WriteValueConfigurations));
            Capabilities.AddRange(CreateOrDefault<ActionStart>(config.DefaultConfigurations));
            Capabilities.AddRange(CreateOrDefault<ActionUpdateValues>(config.DefaultConfigurations));

            foreach (var eventItemChanged in Capabilities.OfType<EventItemChanged>())
            {
                eventItemChanged.UpdateNodes(nodes.Select(n => n.Name));
            }

            foreach (var eventItemChanged in Capabilities.OfType<ActionWriteValue>())
            {
                eventItemChanged.UpdateNodes(nodes.Select(n => n.Name));
                // Hooked here as well as in Start. Start removes the handler before adding it, so
                // the handler is attached once and not twice.
                eventItemChanged.WriteValue += OutputAction_WriteValue;
            }
        }

        /// <summary>
        /// Handles a write request from an ActionWriteValue. Nodes are matched by Name alone, so if
        /// two groups hold a tag with the same name, the first one in configuration order receives
        /// the value. Failures are logged and never rethrown to the raising action.
        /// </summary>
        private void OutputAction_WriteValue(object sender, WriteValueEventArgs e)
        {
            try
            {
                if (e == null)
                {
                    Logger.Log(LogLevels.Warn, "Invalid arguments to write value", LogDestination.File);
                    return;
                }

                if (_server == null)
                {
                    Logger.Log(LogLevels.Warn, "Device is not available (null)", LogDestination.File);
                    return;
                }

                var node = Nodes.FirstOrDefault(n => n.Name == e.Item);

                if (node == null)
                {
                    Logger.Log(LogLevels.Warn, $"Node {e.Item} not found in server nodes.", LogDestination.File);
                    return;
                }

                WriteTagValue(node, e.Value);
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex, LogDestination.File);
            }
        }

        /// <summary>
        /// Supplies the settings type that matches the capability's class when AddCapability gets a
        /// source with no configuration of its own. Any class that is neither item-changed nor
        /// write-value gets DefaultConfiguration.
        /// </summary>
        private SettingsBase GetDefaultConfiguration(CapabilityBase source)
        {
            if (source is EventItemChanged) return SettingsBase.GetDefaults<ItemChangedConfiguration>(out var _);
            if (source is ActionWriteValue) return SettingsBase.GetDefaults<WriteValueConfiguration>(out var _);
            return SettingsBase.GetDefaults<DefaultConfiguration>(out var _);
        }

        /// <summary>
        /// Returns at once; the subscription work and an optional server start run on a thread-pool
        /// task. An exception there is only logged and does not reach the caller.
        /// </summary>
        public override void Start()
        {
            Task.Factory.StartNew(() =>
            {
                try
                {
                    // Stop unhooks the tag configuration handler; a start after a stop hooks it again.
                    _configurationViewModel.TagConfigurationChanged -= Model_TagConfigurationChanged;
                    _configurationViewModel.TagConfigurationChanged += Model_TagConfigurationChanged;

                    // These two subscriptions are added without first being removed, unlike the
                    // write-value one below.
                    foreach (var startup in Capabilities.OfType<ActionStart>())
                    {
                        startup.StartServer += StartServer;
                    }
                    foreach (var actionUpdateValues in Capabilities.OfType<ActionUpdateValues>())
                    {
                        actionUpdateValues.UpdateValues += Cap_UpdateValues;
                    }
                    foreach (var actionWriteValue in Capabilities.OfType<ActionWriteValue>())
                    {
                        actionWriteValue.WriteValue -= OutputAction_WriteValue;
                        actionWriteValue.WriteValue += OutputAction_WriteValue;
                    }

                    // With AutoStart off, the server starts only when an ActionStart raises
                    // StartServer.
                    if (_configuration.AutoStart)
                    {
                        StartServer(this, EventArgs.Empty);
                    }

                    // base.Start runs after the server has been started, so a failing StartServer
                    // is logged inside it and base.Start still runs.
                    base.Start();
                }
                catch (Exception ex)
                {
                    Logger.Log(LogLevels.Error, ex, LogDestination.File);
                }
            });
        }

        /// <summary>
        /// Dispatches on the local name of the payload's root element: ServiceStatusMessage and
        /// Test are deserialized and applied to the nodes, and anything else is logged as invalid.
        /// A null e short-circuits the whole expression to null and lands in default.
        /// </summary>
        private void Cap_UpdateValues(object sender, FeatureProviderEventArgs e)
        {
            try
            {
                switch (e?.Data.Name.LocalName)
                {
                    case "ServiceStatusMessage":
                    {
                        if (Helper.TryDeserialize(e.Data, out ServiceStatusMessage serviceStatusMessage))
                        {
                            updateValues(serviceStatusMessage);
                        }
                        else
                        {
                            Logger.Log(LogLevels.Warn, $"Unable to update values - Action input is invalid. Input is {e.Data}", LogDestination.File);
                        }

                        break;
                    }
                    case "Test":
                    {
                        if (Helper.TryDeserialize(e.Data, out Test test))
                        {
                            updateValues(test);
                        }
                        else
                        {
                            Logger.Log(LogLevels.Warn, $"Unable to update values - Action input is invalid. Input is {e.Data}", LogDestination.File);
                        }

                        break;
                    }
                    default:
                        Logger.Log(LogLevels.Warn,$"Unable to update values - Action input is invalid. Input is {e?.Data}", LogDestination.File);
                        break;
                }
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex, LogDestination.File);
            }
        }

        /// <summary>
        /// Returns null rather than an empty sequence while no server exists.
        /// </summary>
        public IEnumerable<Session> GetSessions() => _server?.GetSessions();

        /// <summary>
        /// Only nodes with a non-empty configured value take part, so untyped tags, whose value
        /// GetNodesAndChangeConfig sets empty, are never updated here. When the status-key
        /// replacement changes the text, the result is written; otherwise bracketed tokens are
        /// matched against the custom details.
        /// </summary>
        private void updateValues(ServiceStatusMessage serviceStatusMessage)
        {
            try
            {
                foreach (var node in Nodes.Where(n => !String.IsNullOrEmpty(n.Value)))
                {
                    var newValue = Helper.ReplaceStatusDetailKeys(node.Value, serviceStatusMessage);
                    if (newValue != node.Value)
                    {
                        WriteTagValue(node, newValue);
                    }
                    else
                    {
                        var customDetails =
                            serviceStatusMessage.StatusMessages.SelectMany(sm => sm.CustomDetails).ToList();

                        // Each match includes its brackets, so a custom detail key must also
                        // include them. For a node value of "[Temp]" and a detail with key
                        // "[Temp]" and value "21", the node gets "21". The whole detail value is
                        // written, not text spliced into the template, and with several matching
                        // tokens the last write wins.
                        foreach (var match in Regex.Matches(node.Value, @"\[([^\[\]]*)\]"))
                        {
                            var customDetail = customDetails.FirstOrDefault(cd => cd.Key == match.ToString());
                            if (customDetail != null)
                            {
                                WriteTagValue(node, customDetail.Value);
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                Logger.Log(LogLevels.Error, exception, LogDestination.File);
            }
        }

        /// <summary>
        /// Same pattern for a Test payload: the node's configured text is run through bookmark
        /// replacement and written only when the text changed.
        /// </summary>
        private void updateValues(Test test)
        {
            try
            {
                foreach (var node in Nodes.Where(n => !String.IsNullOrEmpty(n.Value)))
                {
                    var newValue = Helper.ReplacePrintingBookmarks(node.Value, test, null, null, "");
                    if (newValue != node.Value)
                    {
                        WriteTagValue(node, newValue);
                    }
                }
            }
            catch (Exception exception)
            {
                Logger.Log(LogLevels.Error, exception, LogDestination.File);
            }
        }

        /// <summary>
        /// Undoes the subscriptions made by Start, StartServer and InitCapabilities, then stops and
        /// disposes the server. The server handlers are detached before Stop so that no change
        /// event arrives at a half-stopped provider. _server is not cleared, so a later StartServer
        /// stops and disposes the same instance again before replacing it.
        /// </summary>
        public override void Stop()
        {
            try
            {
                if (ConfigurationViewModel != null)
                {
                    var model = ConfigurationViewModel as ProviderConfigurationViewModel;

                    if (model != null)
                    {
                        model.TagConfigurationChanged -= Model_TagConfigurationChanged;
                    }
                }


                foreach (var startup in Capabilities.OfType<ActionStart>())
                {
                    startup.StartServer -= StartServer;
                }
                foreach (var actionUpdateValues in Capabilities.OfType<ActionUpdateValues>())
                {
                    actionUpdateValues.UpdateValues -= Cap_UpdateValues;
                }
                foreach (var actionWriteValue in Capabilities.OfType<ActionWriteValue>())
                {
                    actionWriteValue.WriteValue -= OutputAction_WriteValue;
                }

                foreach (var capability in Capabilities)
                {
                    if (capability is EventItemChanged eventItemChanged && _server != null)
                        _server.ValueChanged -= eventItemChanged.ItemChanged;
                }
                if (_server != null)
                    _server.ValueChanged -= _server_ValueChanged;

                _server?.Stop();
                _server?.Dispose();

                base.Stop();
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex, LogDestination.File);
            }
        }

        /// <summary>
        /// Builds a fresh server each time it is raised: the previous server is stopped and
        /// disposed, the certificate files are written if absent, the tag configuration is parsed
        /// again, and Nodes is replaced. The handlers are attached only after Start succeeds, so a
        /// failure leaves no subscriptions on the new instance.
        /// </summary>
        private void StartServer(object sender, EventArgs e)
        {
            try
            {
                Logger.Log(LogLevels.Debug, $"Try start OPC UA Server at port {this._configuration.Port}",
                    LogDestination.File);

                _server?.Stop();
                _server?.Dispose();

                // The certificate folders sit under the machine-wide application data folder,
                // which is shared by all users.
                var appData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                var certificatesFolder = Path.Combine(appData, "Example Vendor", "DORLELIO.UA",
                    "Certificates", "ApplicationCertificate", "certs");
                var privateFolder = Path.Combine(appData, "Example Vendor", "DORLELIO.UA", "Certificates",
                    "ApplicationCertificate", "private");

                // The certificate and its private key are extracted once. Files that already exist
                // are never overwritten by the embedded copies.
                CreateFileFromResource(certificatesFolder,
                    "DORLELIO.UA.Opc.Server [C90F81E073B71855E09C96BABC7773851FFD3DFD].der");
                CreateFileFromResource(privateFolder,
                    "DORLELIO.UA.Opc.Server [C90F81E073B71855E09C96BABC7773851FFD3DFD].pfx");

                var tagConfig = GetOrDefaultTagConfiguration(this._configuration.TagConfiguration);

                // Nodes and the transformed configuration come from the same parse, so the
                // server's tags and the names looked up in Nodes match.
                Nodes = GetNodesAndChangeConfig(tagConfig, out var tagConfigOut);

                this._server = new DataAccessServer(tagConfigOut);

                this._server.Start(new[]
                    {
                        $"opc.tcp://{Environment.MachineName}:{this._configuration.Port}/DORLELIO/UA/Opc/Server"
                    },
                    new[]
                    {
                        $"opc.tcp://localhost:{this._configuration.Port}/DORLELIO/UA/Opc/Server"
                    }, tagConfigOut, "DORLELIO.Cliptest.OpcUa.Server");

                this._server.ValueChanged += _server_ValueChanged;

                // Item-changed capabilities added before the server existed are hooked here,
                // because AddCapability hooks them only while a server is present.
                foreach (var capability in Capabilities)
                {
                    if (capability is EventItemChanged eventItemChanged)
                        _server.ValueChanged += eventItemChanged.ItemChanged;
                }

                Logger.Log(LogLevels.Info,
                    $"Started OPC UA Server with endpoint opc.tcp://{Environment.MachineName}:{this._configuration.Port}/DORLELIO/UA/Opc/Server",
                    LogDestination.File);
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex, LogDestination.File);
            }
        }

        /// <summary>
        /// Copies a server-side change into the matching Node and passes it on as a string through
        /// ItemChanged. Null tag values are ignored, and a tag that has no Node is only logged.
        /// </summary>
        private void _server_ValueChanged(object sender, DORLELIO.UA.Opc.Server.DataAccess.TagValueChangedEventArgs e)
        {
            try
            {
                if (e?.Tag?.Value == null) return;

                var node = Nodes.FirstOrDefault(n => n.Name == e.Tag.Name);

                if (node == null)
                {
                    Logger.Log(LogLevels.Warn,
                        $"Value '{e.Tag.Value}' of node '{e.Tag.Name}' changed but node not found in server nodes.",
                        LogDestination.File);

                    return;
                }

                node.SetCurrentValue(e.Tag.Value);

                OnItemChanged(new WriteValueEventArgs(e.Tag.Name, e.Tag.Value.ToString()));
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex, LogDestination.File);
            }
        }

        /// <summary>
        /// Turns the user's tag XML into a typed configuration for the server plus a flat list of
        /// Nodes, walking at most two levels below the root. XML comments are not elements and are
        /// skipped. For &lt;Cliptest&gt;&lt;Up type="Int32"&gt;[Up]&lt;/Up&gt;&lt;M1&gt;&lt;T
        /// type="Int32"&gt;[T]&lt;/T&gt;&lt;/M1&gt;&lt;/Cliptest&gt;, configOut becomes
        /// &lt;Cliptest&gt;&lt;Up&gt;Int32&lt;/Up&gt;&lt;M1&gt;&lt;T&gt;Int32&lt;/T&gt;&lt;/M1&gt;&lt;/Cliptest&gt;,
        /// and the nodes are (Cliptest, Up, "[Up]") and (M1, T, "[T]").
        /// </summary>
        public static IEnumerable<Node> GetNodesAndChangeConfig(XElement configIn, out XElement configOut)
        {
            var nodes = new List<Node>();
            // Only the root's name is copied; its attributes and text are dropped.
            configOut = new XElement(configIn.Name.ToString());

            foreach (var element in configIn.Elements())
            {
                if (!element.HasElements)
                {
                    //this element is the variable name -> test element
                    if (string.IsNullOrEmpty(element.Attribute("type")?.Value))
                    {
                        //no type attribute is set -> type will be string
                        configOut.Add(element);
                        // An untyped leaf is added to configOut unchanged, and its Node gets an
                        // empty value, so bookmark updates skip it.
                        nodes.Add(new Node(element.Parent.Name.ToString(), element.Name.ToString(), string.Empty));
                        continue;
                    }

                    // The type attribute is parsed against TagDataType. The element's content
                    // becomes the type name, and an unrecognized type falls back to String.
                    // Enum.TryParse also accepts numeric text, which passes even when it names no
                    // defined member.
                    if (Enum.TryParse(element.Attribute("type")?.Value, out UnderlyingSystem.TagDataType type))
                    {
                        configOut.Add(new XElement(element.Name.ToString(), type));
                    }
                    else
                    {
                        configOut.Add(new XElement(element.Name.ToString(), "String"));
                    }
                    nodes.Add(new Node(element.Parent.Name.ToString(), element.Name.ToString(), element.Value));
                    continue;
                }

                //this element has sub elements -> test element with many test elements under
                var element2 = new XElement(element.Name.ToString(), String.Empty);
                configOut.Add(element2);

                foreach (var element3 in element.Elements()) //now only the test elements - not their subs
                {
                    //this element is the variable name -> test element
                    if (string.IsNullOrEmpty(element3.Attribute("type")?.Value))
                    {
                        //no type attribute is set -> type will be string
                        element2.Add(element3);
                        nodes.Add(new Node(element3.Parent.Name.ToString(), element3.Name.ToString(), string.Empty));
                        continue;
                    }

                    if (Enum.TryParse(element3.Attribute("type")?.Value, out UnderlyingSystem.TagDataType type))
                    {
                        element2.Add(new XElement(element3.Name.ToString(), type));
                    }
                    else
                    {
                        element2.Add(new XElement(element3.Name.ToString(), "String"));
                    }
                    // For a typed child that has its own sub-elements, Value is the concatenated
                    // text of all of them.
                    nodes.Add(new Node(element3.Parent.Name.ToString(), element3.Name.ToString(), element3.Value));
                }
            }

            return nodes;
        }

        /// <summary>
        /// Public entry for callers outside the provider. It logs and returns -1 while no server
        /// exists; otherwise it returns whatever the server's write returns.
        /// </summary>
        public int SetTagValue(Node node, object value)
        {
            if (_server == null)
            {
                Logger.Log(LogLevels.Error, "Server is not initialized.", LogDestination.File);
                return -1;
            }

            return WriteTagValue(node, value);
        }

        /// <summary>
        /// The Node's current value is set before the server write, so it is updated even if that
        /// write then fails.
        /// </summary>
        private int WriteTagValue(Node node, object value)
        {
            if (_server == null) return -1;

            node.SetCurrentValue(value);

            return _server.WriteTagValue(node.Path, node.Name, value, false);
        }

        /// <summary>
        /// Copies an embedded resource to disk once. The manifest name is built as the assembly
        /// name plus ".Assets.Certificates." plus the file name. A missing resource is logged and
        /// no directory is created.
        /// </summary>
        private void CreateFileFromResource(string destinationPath, string resourceName)
        {
            try
            {
                if (File.Exists(Path.Combine(destinationPath, resourceName)))
                {
                    Logger.Log(LogLevels.Debug, $"Resource {resourceName} already exists.", LogDestination.File);

                    return;
                }

                var assembly = Assembly.GetExecutingAssembly();
                using (var resourceStream = assembly.GetManifestResourceStream(typeof(OpcUaServerFeatureProvider).Assembly
                    .GetName().Name + ".Assets.Certificates." + resourceName))
                {
                    if (resourceStream == null)
                    {
                        Logger.Log(LogLevels.Error, $"Resource {resourceName} not found.", LogDestination.File);

                        return;
                    }

                    Directory.CreateDirectory(destinationPath);

                    // FileMode.Create truncates any file that appears between the existence check
                    // and this open.
                    using (var fileStream =
                        new FileStream(Path.Combine(destinationPath, resourceName), FileMode.Create, FileAccess.Write))
                    {
                        resourceStream.CopyTo(fileStream);
                    }

                    Logger.Log(LogLevels.Info, $"Resource {resourceName} created.", LogDestination.File);
                }
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex, LogDestination.File);
            }
        }

        /// <summary>
        /// Reads the settings from the given path or from the provider's default settings path, and
        /// falls back to the reader's defaults when nothing was read. Either way, an empty tag
        /// configuration is replaced by the generated default XML, so callers always get some tag
        /// text.
        /// </summary>
        protected override SettingsBase LoadConfiguration(string path = null)
        {
            try
            {
                var result =
                    SettingsBase.Read<ProviderConfiguration>(string.IsNullOrEmpty(path) ? this.GetSettingsPath() : path);

                Logger.Log(LogLevels.Debug,
                    $"{InstanceName}({this.Name}) - Loaded settings with result {result.Result}", LogDestination.File);

                if (result.Exception != null)
                {
                    Logger.Log(LogLevels.Error, result.Exception, LogDestination.File);
                }

                var config = result.CurrentSettings ?? result.DefaultSettings;

                if (string.IsNullOrEmpty(config.TagConfiguration))
                    config.TagConfiguration = GetDefaultTagConfigWithBookmarks().ToString();

                return config;
            }
            catch (Exception ex)
            {
                // Any exception from reading is logged as fatal, and a default configuration is
                // returned instead of rethrowing, so the constructor can still finish.
                Logger.Log(LogLevels.Fatal, ex, LogDestination.File);

                var result = SettingsBase.GetDefaults<ProviderConfiguration>(out var exception);

                if (string.IsNullOrEmpty(result.TagConfiguration))
                    result.TagConfiguration = GetDefaultTagConfigWithBookmarks().ToString();

                if (exception != null)
                {
                    Logger.Log(LogLevels.Fatal, exception, LogDestination.File);
                }

                return result;
            }
        }

        /// <summary>
        /// Like LoadConfiguration, but with no default tag configuration filled in, so an imported
        /// empty TagConfiguration stays empty until it is parsed, where
        /// GetOrDefaultTagConfiguration substitutes the default.
        /// </summary>
        protected override SettingsBase ImportConfiguration(XElement settings)
        {
            var result = SettingsBase.Import<ProviderConfiguration>(settings);

            Logger.Log(LogLevels.Debug, $"{InstanceName}({this.Name}) - Imported configuration with result {result.Result}", LogDestination.File);

            if (result.Exception != null)
            {
                Logger.Log(LogLevels.Error, result.Exception, LogDestination.File);
            }

            return result.CurrentSettings ?? result.DefaultSettings;
        }
        /// <summary>
        /// Never throws for bad XML; malformed or empty text is logged and replaced by the default
        /// configuration. A null string is treated the same way, because XElement.Parse throws for
        /// it.
        /// </summary>
        private XElement GetOrDefaultTagConfiguration(string config)
        {
            try
            {
                return XElement.Parse(config);
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex, LogDestination.File);

                return GetDefaultTagConfigWithBookmarks();
            }
        }
        /// <summary>
        /// Generates the example tag set: four Int32 tags under the root, and a group named after
        /// the machine with three Int32 tags whose bookmarks have the machine name appended. On a
        /// machine named PC1, EmptytestsIo holds "[ClientEmptyTestsFinishedIoPC1]".
        /// </summary>
        private static XElement GetDefaultTagConfigWithBookmarks()
        {
            var machine = Environment.MachineName;

            var config = new XElement("Cliptest");

            config.Add(new XComment("This is the default example configuration. Change the variables to your needs."));
            config.Add(new XElement("ServiceUptime",
                    "[ServiceUptime]",
                    new XAttribute("type", UnderlyingSystem.TagDataType.Int32))
            );
            config.Add(new XElement("ServiceVersion",
                "[ServiceVersion]",
                new XAttribute("type", UnderlyingSystem.TagDataType.Int32))
            );
            config.Add(new XElement("IsServiceLicensed",
                    "[ServiceLicenseService]",
                    new XAttribute("type", UnderlyingSystem.TagDataType.Int32))
            );
            config.Add(new XElement("KnownClientIds",
                "[ClientsCreated]",
                new XAttribute("type", UnderlyingSystem.TagDataType.Int32))
            );

            var xmlMachine = new XElement(machine);
            xmlMachine.Add(new XComment("This is an example sub-node for client-specific variables."));
            xmlMachine.Add(new XElement("EmptytestsIo",
                    "[ClientEmptyTestsFinishedIo" + machine + "]",
                    new XAttribute("type", UnderlyingSystem.TagDataType.Int32))
            );
            xmlMachine.Add(new XElement("CliptestsNio",
                    "[ClientClipTestsFinishedNio" + machine + "]",
                    new XAttribute("type", UnderlyingSystem.TagDataType.Int32))
            );
            xmlMachine.Add(new XElement("Tests",
                    "[ClientTestsFinished" + machine + "]",
                    new XAttribute("type", UnderlyingSystem.TagDataType.Int32))
            );

            config.Add(xmlMachine);

            return config;
        }

        /// <summary>
        /// Builds a new capability of the source's type, with a new Guid, rather than adding the
        /// source object itself. The type must have a constructor that takes these six arguments in
        /// this order. A write-value action is always hooked at once, an item-changed event only
        /// while a server exists, and on failure null is returned after logging.
        /// </summary>
        public override CapabilityBase AddCapability(CapabilityBase source)
        {
            try
            {
                var settings = source.Configuration ?? GetDefaultConfiguration(source);
                var capability = (CapabilityBase) Activator.CreateInstance(source.GetType(), InstanceId, InstanceName,
                    Name, settings, Guid.NewGuid(), source.Name);

                switch (capability)
                {
                    case EventItemChanged item when _server != null:
                        _server.ValueChanged += item.ItemChanged;
                        break;
                    case ActionWriteValue item:
                        item.WriteValue += OutputAction_WriteValue;
                        break;
                }

                // The new instance is the one stored and returned, so callers must keep this
                // return value to remove it later.
                Capabilities.Add(capability);
                return capability;
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex, LogDestination.File);
                return null;
            }
        }

        /// <summary>
        /// Unhooks the same events that AddCapability hooked and removes the instance from
        /// Capabilities. The source is returned even when removal failed and was only logged.
        /// </summary>
        public override CapabilityBase RemoveCapability(CapabilityBase source)
        {
            try
            {
                switch (source)
                {
                    case EventItemChanged item when _server != null:
                        _server.ValueChanged -= item.ItemChanged;
                        break;
                    case ActionWriteValue item:
                        item.WriteValue -= OutputAction_WriteValue;
                        break;
                }

                Capabilities.Remove(source);
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex, LogDestination.File);
            }

            return source;
        }

        /// <summary>
        /// A second call returns at once. When disposing, the base class is disposed first and Stop
        /// then unhooks the events and disposes the server.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (Disposed)
            {
                return;
            }

            base.Dispose(disposing);

            if (disposing)
            {
                Stop();
            }

            Disposed = true;
        }
    }
}
