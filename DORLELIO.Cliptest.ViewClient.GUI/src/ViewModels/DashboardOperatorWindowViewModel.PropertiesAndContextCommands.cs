namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels {
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;
    using DORLELIO.Cliptest.Base.ClientSettings;
    using DORLELIO.Cliptest.ViewClient.GUI.Events;
    using DORLELIO.Cliptest.ViewClient.GUI.ViewModels.Operators;

    /// <summary>
    /// The main ViewModel for the dashboard
    /// </summary>
    public partial class DashboardOperatorWindowViewModel : OperatorWindowViewModelBase
    {
        /// <summary>
        /// Gets or sets a value indicating whether this instance is timeout disabled.
        /// </summary>
        /// <value><c>true</c> if this instance is timeout disabled; otherwise, <c>false</c>.</value>
        public bool TimeoutDisabled
        {
            get => _timeoutDisabled;
            set
            {
                // Every setter returns early on an equal value, so a repeated assignment raises no
                // PropertyChanged and causes no binding churn.
                if (value == _timeoutDisabled)
                {
                    return;
                }

                _timeoutDisabled = value;
                // The name passed here must match the property name exactly, or bound views will
                // not refresh.
                RaisePropertyChanged("TimeoutDisabled");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [USB scanner enabled].
        /// </summary>
        /// <value><c>true</c> if [USB scanner enabled]; otherwise, <c>false</c>.</value>
        public bool UsbScannerEnabled
        {
            get => _usbScannerEnabled;
            set
            {
                if (value == _usbScannerEnabled)
                {
                    return;
                }

                _usbScannerEnabled = value;
                RaisePropertyChanged("UsbScannerEnabled");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [pane header visible].
        /// </summary>
        /// <value><c>true</c> if [pane header visible]; otherwise, <c>false</c>.</value>
        public bool PaneHeaderVisible
        {
            get => _paneHeaderVisible;
            set
            {
                if (value == _paneHeaderVisible)
                {
                    return;
                }

                _paneHeaderVisible = value;
                RaisePropertyChanged("PaneHeaderVisible");
                // PaneHeaderVisibility is derived from PaneHeaderVisible: true gives Visible,
                // false gives Collapsed, so a hidden header takes no layout space.
                PaneHeaderVisibility = _paneHeaderVisible ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Gets or sets the pane header visibility.
        /// </summary>
        /// <value>The pane header visibility.</value>
        public Visibility PaneHeaderVisibility
        {
            get => _paneHeaderVisibility;
            set
            {
                if (value == _paneHeaderVisibility)
                {
                    return;
                }

                _paneHeaderVisibility = value;
                RaisePropertyChanged("PaneHeaderVisibility");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [splitters enabled].
        /// </summary>
        /// <value><c>true</c> if [splitters enabled]; otherwise, <c>false</c>.</value>
        public bool SplittersEnabled
        {
            get => _splittersEnabled;
            set
            {
                if (value == _splittersEnabled)
                {
                    return;
                }

                _splittersEnabled = value;
                RaisePropertyChanged("SplittersEnabled");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is editable.
        /// </summary>
        /// <value><c>true</c> if this instance is editable; otherwise, <c>false</c>.</value>
        public bool IsEditable
        {
            get => _isEditable;
            set
            {
                if (value == _isEditable)
                {
                    return;
                }

                _isEditable = value;
                RaisePropertyChanged("IsEditable");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [window title bar enabled].
        /// </summary>
        /// <value><c>true</c> if [window title bar enabled]; otherwise, <c>false</c>.</value>
        public bool WindowTitleBarEnabled
        {
            get => _windowTitleBarEnabled;
            set
            {
                if (value == _windowTitleBarEnabled)
                {
                    return;
                }

                _windowTitleBarEnabled = value;
                RaisePropertyChanged("WindowTitleBarEnabled");
            }
        }

        public bool LogoVisible
        {
            get => _logoVisible;
            set
            {
                if (value == _logoVisible)
                {
                    return;
                }

                // Unlike the other setters, this one writes the field on the UI thread before
                // raising PropertyChanged.
                Application.Current.Dispatcher.Invoke(() => _logoVisible = value);
                RaisePropertyChanged("LogoVisible");
                
            }
        }

        /// <summary>
        /// Gets or sets the vertical logo alignment.
        /// </summary>
        /// <value>The vertical logo alignment.</value>
        public VerticalAlignment VerticalLogoAlignment
        {
            get => _verticalAlignmentDashboard;
            set
            {
                if (value == _verticalAlignmentDashboard)
                {
                    return;
                }

                _verticalAlignmentDashboard = value;
                RaisePropertyChanged("VerticalLogoAlignment");
            }
        }

        /// <summary>
        /// Gets or sets the horizontal logo alignment.
        /// </summary>
        /// <value>The horizontal logo alignment.</value>
        public HorizontalAlignment HorizontalLogoAlignment
        {
            get => _horizontalAlignmentDashboard;
            set
            {
                if (value == _horizontalAlignmentDashboard)
                {
                    return;
                }

                _horizontalAlignmentDashboard = value;
                RaisePropertyChanged("HorizontalLogoAlignment");
            }
        }

        /// <summary>
        /// Gets or sets the background brush.
        /// </summary>
        /// <value>The background brush.</value>
        public Brush BackgroundBrush
        {
            get => _backgroundBrush;
            set
            {
                // Brushes are compared by reference, so a new brush with the same colour still
                // counts as a change and raises a notification.
                if (value == _backgroundBrush)
                {
                    return;
                }

                _backgroundBrush = value;
                RaisePropertyChanged("BackgroundBrush");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [use static background color].
        /// </summary>
        /// <value><c>true</c> if [use static background color]; otherwise, <c>false</c>.</value>
        public bool UseStaticBackgroundColor
        {
            get => _useStaticBackgroundColor;
            set
            {
                if (value == _useStaticBackgroundColor)
                {
                    return;
                }

                _useStaticBackgroundColor = value;
                RaisePropertyChanged("UseStaticBackgroundColor");
            }
        }

        /// <summary>
        /// Gets the save context command.
        /// </summary>
        /// <value>The save context command.</value>
        public ICommand SaveContextCommand
        {
            get => _saveContextCommand;
            // Command properties have private setters so that only this class assigns them and
            // views can only bind to them.
            private set => _saveContextCommand = value;
        }

        #region commands

        /// <summary>
        /// Saves the context.
        /// </summary>
        /// <param name="o">The o.</param>
        private void SaveContext(object o)
        {
            // The layout is captured at the moment of the command, so edits made after the save
            // request are not part of these settings.
            DashboardLayoutSettings settings = GetDashboardSettings();
            // Saving is handed to subscribers of the request; this view model does not write the
            // settings itself.
            OnRequestSettingsSave(new LayoutSettingsEventArgs(settings));
        }

        /// <summary>
        /// Gets the default context command.
        /// </summary>
        /// <value>The default context command.</value>
        public ICommand DefaultContextCommand
        {
            get => _defaultContextCommand;
            private set => _defaultContextCommand = value;
        }

        /// <summary>
        /// Defaults the context.
        /// </summary>
        /// <param name="o">The o.</param>
        private void DefaultContext(object o)
        {
            // The reset to defaults is raised as a request; what the default layout is gets
            // decided by whoever handles it.
            OnDefaultRequested();
        }

        /// <summary>
        /// Gets the import context command.
        /// </summary>
        /// <value>The import context command.</value>
        public ICommand ImportContextCommand
        {
            get => _importContextCommand;
            private set => _importContextCommand = value;
        }

        /// <summary>
        /// Imports the context.
        /// </summary>
        /// <param name="o">The o.</param>
        private void ImportContext(object o)
        {
            Import();
        }

        /// <summary>
        /// Gets the export context command.
        /// </summary>
        /// <value>The export context command.</value>
        public ICommand ExportContextCommand
        {
            get => _exportContextCommand;
            private set => _exportContextCommand = value;
        }

        /// <summary>
        /// Exports the context.
        /// </summary>
        /// <param name="o">The o.</param>
        private void ExportContext(object o)
        {
            Export();
        }

        /// <summary>
        /// Gets the clear context command.
        /// </summary>
        /// <value>The clear context command.</value>
        public ICommand ClearContextCommand
        {
            get => _clearContextCommand;
            private set => _clearContextCommand = value;
        }

        /// <summary>
        /// Clears the context.
        /// </summary>
        /// <param name="o">The o.</param>
        private void ClearContext(object o)
        {
            // Clearing first shows a window instead of clearing at once, so the layout is not
            // wiped by the command alone.
            ShowClearWindow();
        }

        /// <summary>
        /// Gets the add control context command.
        /// </summary>
        /// <value>The add control context command.</value>
        public ICommand AddControlContextCommand
        {
            get => _addControlContextCommand;
            private set => _addControlContextCommand = value;
        }

        /// <summary>
        /// Adds the control context.
        /// </summary>
        /// <param name="o">The o.</param>
        private void AddControlContext(object o)
        {
            // The command parameter is passed through unchanged, so the view decides which control
            // is added by what it binds as the parameter.
            InitializeContainer(o);
        }

        /// <summary>
        /// Gets the edit finish context command.
        /// </summary>
        /// <value>The edit finish context command.</value>
        public ICommand EditFinishContextCommand
        {
            // No handler in this class calls this command property; it is assigned elsewhere in
            // this partial class.
            get => _editFinishContextCommand;
            private set => _editFinishContextCommand = value;
        }

        #endregion
    }
}
