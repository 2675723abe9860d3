/*
 * Builds a plain-text support report and copies it to the clipboard when CopyToClipboardCommand
 * runs. The report lists the entry assembly's name and version, then the file versions of the
 * component executables named by the constants, then CPU, memory, graphics and OS sections filled
 * from _cpuInfo, _memoryInfo, _graphicsInfo and _osInfo. Each component version is read by loading
 * the executable from a folder beside the application's own base directory and reading its
 * AssemblyFileVersionAttribute. Any failure on that path becomes "not installed". The report is
 * built on a background task, and the clipboard is set after awaiting it.
 */
using System;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.Misc;

namespace DORLELIO.Cliptest.Base.GUI.ViewModels
{
    public partial class SupportInformationViewModel : ViewModelBase
    {
        /// <summary>
        /// Folder and executable names used to locate each component. Every folder is resolved
        /// under the parent of the application's base directory.
        /// </summary>
        public const string MasterDataManagerFolder = "DORLELIO.Cliptest.MasterDataManager";
        public const string MasterDataManagerMainExecutable = "DORLELIO.Cliptest.MasterDataManager.exe";

        public const string ServiceFolder = "DORLELIO.Cliptest.Service";
        public const string ServiceMainExecutable = "DORLELIO.Cliptest.Service.exe";

        /// <summary>
        /// Has the same value as ServiceFolder, so the configurator executable is looked for in the
        /// service's folder.
        /// </summary>
        public const string ServiceConfiguratorFolder = "DORLELIO.Cliptest.Service";
        public const string ServiceConfiguratorMainExecutable = "DORLELIO.Cliptest.ServiceConfigurator.exe";

        public const string ViewClientFolder = "DORLELIO.Cliptest.ViewClient";
        public const string ViewClientMainExecutable = "DORLELIO.Cliptest.ViewClient.exe";

        public const string ClipReportingFolder = "DORLELIO.Cliptest.ClipReporting";
        public const string ClipReportingMainExecutable = "DORLELIO.Cliptest.ClipReporting.exe";


        /// <summary>
        /// These are expression-bodied properties, so each read queries the AppDomain or entry
        /// assembly again.
        /// </summary>
        private string _startupPath => AppDomain.CurrentDomain.BaseDirectory;
        private string _application => Assembly.GetEntryAssembly().GetName().Name;
        private string _version => Assembly.GetEntryAssembly().GetName().Version.ToString();

        /// <summary>
        /// The path goes up one level from the base directory and into the service folder. A
        /// missing file, a load error, or an assembly without the attribute all end in the catch
        /// and report "not installed"; in the last case the lambda reads Version from a null
        /// attribute and throws.
        /// </summary>
        private string _serviceVersion
        {
            get
            {
                try
                {
                    var assembly = Assembly.LoadFrom($@"{_startupPath}\..\{ServiceFolder}\{ServiceMainExecutable}");
                    return $"{GetAssemblyAttribute<AssemblyFileVersionAttribute>(assembly, a => a.Version)}";
                }
                catch
                {
                    return $"{"not installed"}";
                }
            }
        }

        private string _serviceConfiguratorVersion
        {
            get
            {
                try
                {
                    var assembly = Assembly.LoadFrom($@"{_startupPath}\..\{ServiceFolder}\{ServiceConfiguratorMainExecutable}");
                    return $"{GetAssemblyAttribute<AssemblyFileVersionAttribute>(assembly, a => a.Version)}";
                }
                catch
                {
                    return $"{"not installed"}";
                }
            }
        }

        private string _masterDataManagerVersion
        {
            get
            {
                try
                {
                    var assembly = Assembly.LoadFrom($@"{_startupPath}\..\{MasterDataManagerFolder}\{MasterDataManagerMainExecutable}");
                    return $"{GetAssemblyAttribute<AssemblyFileVersionAttribute>(assembly, a => a.Version)}";
                }
                catch
                {
                    return $"{"not installed"}";
                }
            }
        }

        private string _viewClientVersion
        {
            get
            {
                try
                {
                    var assembly = Assembly.LoadFrom($@"{_startupPath}\..\{ViewClientFolder}\{ViewClientMainExecutable}");
                    return $"{GetAssemblyAttribute<AssemblyFileVersionAttribute>(assembly, a => a.Version)}";
                }
                catch
                {
                    return $"{"not installed"}";
                }
            }
        }

        private string _clipReportingVersion
        {
            get
            {
                try
                {
                    var assembly = Assembly.LoadFrom($@"{_startupPath}\..\{ClipReportingFolder}\{ClipReportingMainExecutable}");
                    return $"{GetAssemblyAttribute<AssemblyFileVersionAttribute>(assembly, a => a.Version)}";
                }
                catch
                {
                    return $"{"not installed"}";
                }

            }
        }

        public ICommand CopyToClipboardCommand { get; private set; }
        /// <summary>
        /// This async void handler must catch everything itself, because no caller can observe its
        /// exceptions. After the await, execution returns to the captured UI context, where
        /// Clipboard.SetText is called.
        /// </summary>
        private async void CopyToClipboardCommand_ExecuteHandler(object parameter)
        {
            try
            {
                System.Windows.Clipboard.SetText(await generateSupportInformation());
            }
            catch (Exception ex)
            {
                Logger.Log(DataTypes.Enums.LogLevels.Error, ex);
            }
        }
        private bool CopyToClipboardCommand_CanExecuteHandler(object parameter)
        {
            return true;
        }

        public SupportInformationViewModel()
        {
            CopyToClipboardCommand = new RelayCommand(CopyToClipboardCommand_ExecuteHandler, CopyToClipboardCommand_CanExecuteHandler);
        }

        /// <summary>
        /// Creates a cold task and starts it on the default scheduler, so the assembly loads and
        /// file access run off the calling thread. The task returned is already running.
        /// </summary>
        private Task<string> generateSupportInformation()
        {
            var task = new Task<string>(() =>
            {
                var fileStringBuilder = new StringBuilder();
                fileStringBuilder.AppendLine($"Application: {_application}");
                fileStringBuilder.AppendLine($"Version: {_version}");
                fileStringBuilder.AppendLine();
                fileStringBuilder.AppendLine($"Installed Components");
                fileStringBuilder.AppendLine($"====================");
                fileStringBuilder.AppendLine();
                fileStringBuilder.AppendLine($"Service: {_serviceVersion}");
                fileStringBuilder.AppendLine($"ServiceConfigurator: {_serviceConfiguratorVersion}");
                fileStringBuilder.AppendLine($"MasterDataManager: {_masterDataManagerVersion}");
                fileStringBuilder.AppendLine($"ViewClient: {_viewClientVersion}");
                fileStringBuilder.AppendLine($"ClipReporting: {_clipReportingVersion}");
                fileStringBuilder.AppendLine();
                fileStringBuilder.AppendLine($"Hardware Information");
                fileStringBuilder.AppendLine($"====================");
                fileStringBuilder.AppendLine();
                fileStringBuilder.AppendLine($"CPU:");
                fileStringBuilder.AppendLine($"{_cpuInfo}");
                fileStringBuilder.AppendLine($"Memory:");
                fileStringBuilder.AppendLine($"{_memoryInfo}");
                fileStringBuilder.AppendLine($"Graphics");
                fileStringBuilder.AppendLine($"{_graphicsInfo}");
                fileStringBuilder.AppendLine($"OS");
                fileStringBuilder.AppendLine($"{_osInfo}");
                return fileStringBuilder.ToString();
            });
            task.Start();
            return task;
        }

        /// <summary>
        /// Reads one attribute of type T from the assembly and projects it through value. If the
        /// assembly lacks the attribute, value receives null.
        /// </summary>
        private string GetAssemblyAttribute<T>(Assembly assembly, Func<T, string> value) where T : Attribute
        {
            var attribute = (T)Attribute.GetCustomAttribute(assembly, typeof(T));
            return value.Invoke(attribute);
        }
    }
}
