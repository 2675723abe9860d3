/*
 * Backs a WPF settings editor that holds a Settings object, a list of connection view models, and
 * one text document in which the XML of a single parameter group is edited. SelectedAction chooses
 * the group: the setter serializes that group into ActionConfiguration. ApplyChanges parses the
 * edited text back into the slot of the currently selected action. Update, which the constructor
 * calls, rebuilds the connections from the settings and resets the editor to the StartProcedure
 * group. Save assembles a new Settings from the stored groups and the current connection list.
 * LoadClips reads clip names using the clip-list group and the connection whose Id matches that
 * group's ConnectionId.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Interface.Nortavel.Enums;
using DORLELIO.Library.Settings;
using DORLELIO.Library.Settings.Interfaces;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using Telerik.Windows.SyntaxEditor.Core.Text;

namespace DORLELIO.Cliptest.Interface.Nortavel.SettingsControl
{
    /// <summary>
    /// Every setter returns early on an equal value, so PropertyChanged is raised only when a value
    /// actually changes.
    /// </summary>
    public class SettingsViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// ApplyChanges writes edited parameter groups into this object, and Save reads them back
        /// from it.
        /// </summary>
        private Settings _settings;
        private ObservableCollection<InterfaceConnectionViewModel> _connections;
        private InterfaceConnectionViewModel _selectedConnection;
        /// <summary>
        /// Starts as StartProcedure, the enum's default value, which is why Update must fill the
        /// editor itself.
        /// </summary>
        private InterfaceActions _selectedAction;
        private string _orderNumber;
        private ObservableCollection<string> _clipList;

        //Edit properties -> Private fields
        private TextDocument _actionConfiguration;
        private string _error;
        private string _clipListError;
        /// <summary>
        /// True only while the clip-list group is selected.
        /// </summary>
        private bool _clipListVisible;

        #region Properties
        public ObservableCollection<InterfaceConnectionViewModel> Connections
        {
            get => _connections;
            set
            {
                if (value == _connections) return;
                _connections = value;
                NotifyPropertyChanged();
            }
        }

        public InterfaceConnectionViewModel SelectedConnection
        {
            get => _selectedConnection;
            set
            {
                if (value == _selectedConnection) return;
                _selectedConnection = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Switching actions replaces the editor document with the new group's XML, so text that
        /// was edited but not applied is dropped from the editor.
        /// </summary>
        public InterfaceActions SelectedAction
        {
            get => _selectedAction;
            set
            {
                if (value == _selectedAction) return; // Ignore
                _selectedAction = value;
                // If serializing a group throws, for example because that group is null, the error
                // is logged and the editor keeps the previous document, while the selection still
                // changes and is announced.
                try
                {
                    switch (_selectedAction)
                    {
                        case InterfaceActions.StartProcedure:
                            ActionConfiguration = new TextDocument(_settings.StartProcedureSettings.Serialize(false).ToString());
                            ClipListVisible = false;
                            break;
                        case InterfaceActions.CompleteProcedure:
                            ActionConfiguration = new TextDocument(_settings.CompleteProcedureSettings.Serialize(false).ToString());
                            ClipListVisible = false;
                            break;
                        case InterfaceActions.CompleteTable:
                            var xml = _settings.CompleteTableSettings.Serialize(false).ToString();
                            ActionConfiguration = new TextDocument(xml);
                            ClipListVisible = false;
                            break;
                        case InterfaceActions.ClipListTable:
                            ActionConfiguration = new TextDocument(_settings.ClipListViewSettings.Serialize(false).ToString());
                            // Only the clip-list group shows the clip-list panel.
                            ClipListVisible = true;
                            break;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log(exception: ex);
                }
                // Raised after the try block, so the selection change is announced even when
                // loading the XML failed.
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// An empty value is sent as "%" by LoadClips; "%" is also the value the constructor sets.
        /// </summary>
        public string OrderNumber
        {
            get => _orderNumber;
            set
            {
                if (value == _orderNumber) return; // Ignore
                _orderNumber = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Null until the first load; each load empties the old collection and then replaces it
        /// with a new one.
        /// </summary>
        public ObservableCollection<string> ClipList
        {
            get => _clipList;
            set
            {
                if (value == _clipList) return;
                _clipList = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Holds the XML being edited; ApplyChanges reads its current snapshot, not the stored
        /// settings.
        /// </summary>
        public TextDocument ActionConfiguration
        {
            get => _actionConfiguration;
            set
            {
                if (value == _actionConfiguration) return;
                _actionConfiguration = value;
                NotifyPropertyChanged();
            }
        }

        #endregion

        #region Settings events
        public event EventHandler SettingsChanged;
        public UserControl View { get; set; }

        private void NotifySettingsChanged() => SettingsChanged?.Invoke(this, EventArgs.Empty);
        #endregion

        #region INotify
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName supplies the calling property's name, so the setters call this with no
        /// argument.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "") =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        #endregion

        #region Validaton

        /// <summary>
        /// Set to empty by the constructor and not otherwise changed in this class.
        /// </summary>
        public string Error
        {
            get => _error;
            set
            {
                if (value == _error) return;
                _error = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Cleared at the start of each clip load and then set to the error text reported by
        /// ReadClipList.
        /// </summary>
        public string ClipListError
        {
            get => _clipListError;
            set
            {
                if (value == _clipListError) return;
                _clipListError = value;
                NotifyPropertyChanged();
            }
        }

        #endregion

        public bool ClipListVisible
        {
            get => _clipListVisible;
            set
            {
                if (value == _clipListVisible) return;
                _clipListVisible = value;
                NotifyPropertyChanged();
            }
        }

        //AddConnectionCommand
        public ICommand AddConnectionCommand { get; private set; }
        /// <summary>
        /// The name uses the count before the add, so with two existing connections the new one is
        /// "Database Connection 2"; the new connection is also selected.
        /// </summary>
        private void AddConnectionCommand_ExecuteHandler(object parameter)
        {
            try
            {
                var newCon = new InterfaceConnectionViewModel(new InterfaceConnection
                {
                    Id = Guid.NewGuid(), Name = $"Database Connection {Connections.Count}",
                });
                Connections.Add(newCon);
                SelectedConnection = newCon;
            }
            catch (Exception ex)
            {
                Logger.Log(exception: ex, logDestination: LogDestination.File);
            }
        }

        private bool AddConnectionCommand_CanExecuteHandler(object parameter)
        {
            return true;
        }

        //RemoveConnectionCommand
        public ICommand RemoveConnectionCommand { get; private set; }
        /// <summary>
        /// After removal the selection moves to the last remaining connection, or to null when the
        /// list is empty, and CanExecute then returns false.
        /// </summary>
        private void RemoveConnectionCommand_ExecuteHandler(object parameter)
        {
            try
            {
                if (SelectedConnection == null) return;
                Connections.Remove(SelectedConnection);
                SelectedConnection = Connections.LastOrDefault();
            }
            catch (Exception ex)
            {
                Logger.Log(exception: ex, logDestination: LogDestination.File);
            }
        }

        private bool RemoveConnectionCommand_CanExecuteHandler(object parameter)
        {
            return SelectedConnection != null;
        }

        //ApplyChangesCommand
        public ICommand ApplyChangesCommand { get; private set; }
        /// <summary>
        /// Parses the editor text as XML, deserializes it into an InterfaceParameterGroup, and
        /// stores it in the slot of the current action.
        /// </summary>
        private void ApplyChangesCommand_ExecuteHandler(object parameter)
        {
            try
            {
                // Parsing and deserializing happen before the switch, so malformed XML throws
                // here, gets logged, and leaves every stored group unchanged.
                var parameterGroup = Helper.Deserialize<InterfaceParameterGroup>(XElement.Parse(ActionConfiguration.CurrentSnapshot.GetText()));
                switch (SelectedAction)
                {
                    case InterfaceActions.StartProcedure:
                        _settings.StartProcedureSettings = parameterGroup;
                        break;
                    case InterfaceActions.CompleteProcedure:
                        _settings.CompleteProcedureSettings = parameterGroup;
                        break;
                    case InterfaceActions.CompleteTable:
                        _settings.CompleteTableSettings = parameterGroup;
                        break;
                    case InterfaceActions.ClipListTable:
                        _settings.ClipListViewSettings = parameterGroup;
                        break;
                }
            }
            catch (Exception ex)
            {
                Logger.Log(exception: ex, logDestination: LogDestination.File);
            }
        }

        private bool ApplyChangesCommand_CanExecuteHandler(object parameter)
        {
            return true;
        }

        //LoadClipsCommand
        public ICommand LoadClipsCommand { get; private set; }
        /// <summary>
        /// Queries clips for the order number using the clip-list group's settings and the
        /// connection whose Id equals that group's ConnectionId.
        /// </summary>
        private void LoadClipsCommand_ExecuteHandler(object parameter)
        {
            try
            {
                ClipListError = string.Empty;
                // Emptied first, so the view shows no stale clips even when the read fails.
                ClipList?.Clear();                
                var clipList = NortavelProcessor.ReadClipList(
                    string.IsNullOrEmpty(OrderNumber)
                    ? "%" 
                    : OrderNumber
                    , _settings.ClipListViewSettings
                    , Connections.FirstOrDefault(con => con.Id == _settings.ClipListViewSettings.ConnectionId).BuildConnectionString()
                    , 500
                    , out var error);
                // Whatever ReadClipList reports through error replaces the message that was
                // cleared above.
                ClipListError = error;
                // A new collection replaces the old one; a null result makes this constructor
                // throw ArgumentNullException, which is caught and logged.
                ClipList = new ObservableCollection<string>(clipList);
            }
            catch (Exception ex)
            {
                Logger.Log(exception: ex, logDestination: LogDestination.File);
            }
        }

        private bool LoadClipsCommand_CanExecuteHandler(object parameter)
        {
            return true;
        }

        //Constructor
        public SettingsViewModel(Settings settings)
        {
            // Falls back to default settings when null is passed; Update repeats the same fallback
            // on its own.
            _settings = settings ?? SettingsBase.GetDefaults<Settings>(out var _);
            Error = string.Empty;
            ClipListError = string.Empty;
            // Makes an unfiltered order number the starting value, matching what LoadClips sends
            // for an empty one.
            OrderNumber = "%";
            // The commands are created before Update runs, so they exist even if Update fails and
            // logs.
            AddConnectionCommand = new Command(AddConnectionCommand_ExecuteHandler, AddConnectionCommand_CanExecuteHandler);
            RemoveConnectionCommand = new Command(RemoveConnectionCommand_ExecuteHandler, RemoveConnectionCommand_CanExecuteHandler);
            ApplyChangesCommand = new Command(ApplyChangesCommand_ExecuteHandler, ApplyChangesCommand_CanExecuteHandler);
            LoadClipsCommand = new Command(LoadClipsCommand_ExecuteHandler, LoadClipsCommand_CanExecuteHandler);
            // Receives the original argument, not _settings, and performs its own null fallback.
            Update(settings);
        }
        //Empty constructor
        public SettingsViewModel() : this(null)
        { }

        /// <summary>
        /// Builds a new Settings from the four stored groups and from each connection view model's
        /// Save, so connections that were added or removed are reflected.
        /// </summary>
        public Settings Save()
        {
            return new Settings
            {
                StartProcedureSettings = _settings.StartProcedureSettings,
                ClipListViewSettings = _settings.ClipListViewSettings,
                CompleteProcedureSettings = _settings.CompleteProcedureSettings,
                CompleteTableSettings = _settings.CompleteTableSettings,
                Connections = Connections.Select(con => con.Save()).ToList()
            };
        }

        /// <summary>
        /// Replaces the connection list, selects the first connection or null when there is none,
        /// and resets the editor to the StartProcedure group; any exception is logged.
        /// </summary>
        public async void Update(Settings settings)
        {
            try
            {
                _settings = settings ?? SettingsBase.GetDefaults<Settings>(out var _);
                // A fresh collection is assigned before the loop, so a null Connections list in
                // the settings throws inside the try and leaves the list empty.
                Connections = new ObservableCollection<InterfaceConnectionViewModel>();
                foreach (var con in _settings.Connections)
                {
                    Connections.Add(new InterfaceConnectionViewModel(con));
                }
                // Null when the settings hold no connections, which disables RemoveConnection.
                SelectedConnection = Connections.FirstOrDefault();


                // The selection goes back to StartProcedure, whose XML the editor shows. The setter
                // ignores that same value, so the editor is also filled here directly.
                SelectedAction = InterfaceActions.StartProcedure;
                ActionConfiguration = new TextDocument(_settings.StartProcedureSettings.Serialize(false).ToString());
            }
            catch (Exception ex)
            {
                Logger.Log(exception: ex, logDestination: LogDestination.File);
            }
        }

        public void Init()
        {
        }

        private void TestLoadClipList(string orderNumber = "%")
        {
        }



    }
}
