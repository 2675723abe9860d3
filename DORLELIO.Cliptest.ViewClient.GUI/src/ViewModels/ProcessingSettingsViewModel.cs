/*
 * Combines four child view models into one ProcessingSettings object and fills them back from one.
 * Save asks each child for its part and then hands the new test parameters to StatisticData.
 * Update pushes a loaded object's parts into the children and clears the default marker.
 * Initialize builds an instance from ProcessingSettings defaults and marks it as default.
 * UpdateAvailableTestModes rebuilds the test-mode list on TestParameter and points the selection
 * at an entry in the new list. Most failures in these steps are logged to file instead of being
 * thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Messages;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.Misc;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels;

/// <summary>
/// Datenmodell-Klasse zum "Zusammenbauen" der Processing-Settings
/// </summary>
public partial class ProcessingSettingsViewModel : ViewModelBase
{
    #region Public properties

    /// <summary>
    /// Application-View-Model
    /// </summary>
    private TestSettingsViewModel _testSetting;

    public TestSettingsViewModel TestSetting
    {
        get { return _testSetting; }
        set
        {
            if (value == _testSetting)
                return;

            _testSetting = value;
            RaisePropertyChanged(nameof(TestSetting));
            SettingsViewModel.SettingsChanged = true;
        }
    }

    /// <summary>
    /// Projekt-View-Model
    /// </summary>
    private TestParameterViewModel _testParameter;

    public TestParameterViewModel TestParameter
    {
        get { return _testParameter; }
        set
        {
            if (value == _testParameter)
                return;

            _testParameter = value;
            RaisePropertyChanged(nameof(TestParameter));
            SettingsViewModel.SettingsChanged = true;
        }
    }
    
    /// <summary>
    /// Statistik-View-Model
    /// </summary>
    private StatisticDataViewModel _statisticData;

    public StatisticDataViewModel StatisticData
    {
        get { return _statisticData; }
        set
        {
            // Unlike the other child properties, replacing StatisticData does not set
            // SettingsViewModel.SettingsChanged.
            if (value == _statisticData)
                return;

            _statisticData = value;
            RaisePropertyChanged(nameof(StatisticData));
        }
    }

    /// <summary>
    /// Arbeitsbereiche-View-Model
    /// </summary>
    private WorkplacesToActForViewModel _workplacesToActFor;

    public WorkplacesToActForViewModel WorkplacesToActFor
    {
        get { return _workplacesToActFor; }
        set
        {
            if (value == _workplacesToActFor)
                return;

            _workplacesToActFor = value;
            RaisePropertyChanged(nameof(WorkplacesToActFor));
            SettingsViewModel.SettingsChanged = true;
        }
    }

    /// <summary>
    /// Ermöglicht die Anzeige einer Default-Nachricht, wenn keine Werte vorhanden sind.
    /// </summary>
    private bool _hasDefaultValues;

    public bool HasDefaultValues
    {
        get { return _hasDefaultValues; }
        set
        {
            // HasDefaultValues only drives display, so it also leaves the changed flag alone.
            if (value == _hasDefaultValues)
                return;

            _hasDefaultValues = value;
            RaisePropertyChanged(nameof(HasDefaultValues));
        }
    }
    #endregion

    #region Public methods

    /// <summary>
    /// Methode zum Speichern der Applikationsparameter 
    /// </summary>
    public ProcessingSettings Save()
    {
        // content stays null if building the object throws, so the caller gets null after the
        // error is logged. If only StatisticData.Save throws, the object that was already built is
        // still returned.
        ProcessingSettings content = null;
        try
        {
            content = new ProcessingSettings()
            {
                TestSetting = TestSetting.Save(),
                TestParameter = TestParameter.Save(),
                Workplace = WorkplacesToActFor.Save()
            };
            // Runs after construction because it receives the TestParameter object that was just
            // produced.
            StatisticData.Save(content.TestParameter);
        }
        catch (Exception e)
        {
            Logger.Log(LogLevels.Error, string.Format(Resources.CONFIG_SAVING_ERROR), LogDestination.File);
        }

        return content;
    }

    /// <summary>
    /// Methode zum Laden einer Konfiguration.
    /// </summary>
    public void Update(ProcessingSettings settings)
    {
        if (settings == null)
        {
            throw new ArgumentNullException(Resources.CONFIG_LOADING_ERROR);
        }

        // Cleared before loading so the default message goes away even if a child update fails.
        HasDefaultValues = false;

        try
        {
            TestSetting.Update(settings.TestSetting);
            TestParameter.Update(settings.TestParameter);
            WorkplacesToActFor.Update(settings.Workplace);
        }
        catch (Exception e)
        {
            Logger.Log(LogLevels.Error, Resources.CONFIG_LOADING_ERROR, LogDestination.File);
        }

        // This call is outside the try, so statistics are updated even when one of the three child
        // updates failed. Any exception raised here reaches the caller.
        StatisticData.Update(settings.TestParameter);
    }

    /// <summary>
    /// Methode zum Erstellen von Default-Werten
    /// </summary>
    public static ProcessingSettingsViewModel Initialize()
    {
        // The object initializer sets HasDefaultValues after the constructor has applied the
        // defaults, so the new instance is flagged as default.
        var dataModel = new ProcessingSettingsViewModel(ProcessingSettings.GetDefaults())
        {
            HasDefaultValues = true
        };
        return dataModel;
    }

    /// <summary>
    /// Methode zum Aktualisieren des Testmode-Dropdowns
    /// </summary>
    /// <param name="testModes"></param>
    public void UpdateAvailableTestModes(List<TestModeInstance> testModes)
    {
        // A null list leaves the current test modes and the selection untouched.
        if (testModes == null)
        {
            return;
        }

        try
        {
            if (TestParameter.AvailableTestModes == null)
            {
                TestParameter.AvailableTestModes = new ExtendedObservableCollection<TestModeViewModel>();
            }

            // Clearing and refilling keeps the same collection instance instead of replacing it.
            TestParameter.AvailableTestModes.Clear();

            TestParameter.AvailableTestModes.AddRange(
                testModes.Select(testMode => new TestModeViewModel(testMode))
            );

            // Matches by Name because the new entries are fresh TestModeViewModel objects. For
            // example, if the current selection's name appears among the incoming modes, it is
            // swapped for the new instance with that name; if nothing matches, the old selection
            // is kept. A null SelectedTestMode throws here, and the exception is logged as Fatal.
            var selectedTestMode = TestParameter.AvailableTestModes.ToList()
                    .FirstOrDefault(
                        b => b.Name
                            .Equals(TestParameter.SelectedTestMode.Name)
                    )
                ;

            if (selectedTestMode != null)
            {
                TestParameter.SelectedTestMode = selectedTestMode;
            }
        }
        catch (Exception e)
        {
            Logger.Log(LogLevels.Fatal, e, LogDestination.File);
        }
    }

    #endregion
}
