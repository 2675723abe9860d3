/*
 * Defines the contract for the operator header view model. For binding, it exposes the project
 * name, the variant list and selection, license and production-server error flags with their
 * messages, the last board status and a background brush. It also raises start and stop events for
 * two animations and an event for received scans. Callers push state in through Update, Abort,
 * UpdateBoardStatus, UpdateCounter and UpdateConfiguration.
 */
using System;
using System.Windows.Media;

using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.GUI.ViewModels.Test;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels;

public interface IOperatorHeaderViewModel
{
    String Name { get; }

    String ProjectName { get; set; }

    Boolean CountEmptyTestsOnly { get; set; }

    Boolean SimulateScanDisabled { get; set; }

    Brush BackgroundBrush { get; set; }

    ExtendedObservableCollection<Variant> Variants { get; set; }

    Variant SelectedVariant { get; set; }

    Boolean ShowLicenseError { get; set; }

    String LicenseErrorMessage { get; set; }

    Boolean ShowProductionServerConnectionStateError { get; set; }

    String ProductionServerConnectionStateErrorMessage { get; set; }

    BoardStatus LastBoardStatus { get; set; }

    event EventHandler StartCliptestAnimation;

    event EventHandler StopCliptestAnimation;

    event EventHandler StartEmptytestAnimation;

    event EventHandler StopEmptytestAnimation;

    event EventHandler<ScannerReceivedEventArgs> ScanReceived;

#region Functions

    /// <summary>
    /// Takes the test view model together with the brush to show behind it.
    /// </summary>
    void Update(CliptestViewModel test, Brush backgroundBrush);

    void Abort(Board currentBoard);

    void UpdateBoardStatus(BoardStatus boardStatus);

    void UpdateCounter(CounterMessage counterMessage);

    /// <summary>
    /// This UpdateCounter overload takes the test view model, while the other one takes a
    /// CounterMessage.
    /// </summary>
    void UpdateCounter(CliptestViewModel test);

    void UpdateConfiguration(OperatorHeaderSettings settings);

    /// <summary>
    /// Dispose is declared as an ordinary member, not through IDisposable, so a using statement
    /// cannot dispose an instance typed as this interface.
    /// </summary>
    void Dispose();

#endregion
}
