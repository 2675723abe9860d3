using System.Reflection;
using System.Runtime.CompilerServices;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.ViewModels.Test;
using DORLELIO.Cliptest.ViewClient.GUI.Enums;
using Telerik.Windows.Data;

namespace Cliptest.Tests;

/// <summary>What the operator's printouts and headers take from a test and a login.</summary>
public class OperatorViewTests
{
    // the test view model as its constructor leaves it, without its worker (see MainViewModelTests)
    [Fact]
    public void DoneClipsBookmarkCountsTheFinishedClips()
    {
        var test = (CliptestViewModel)RuntimeHelpers.GetUninitializedObject(typeof(CliptestViewModel));
        test.Clips = new ObservableItemCollection<ClipStatusViewModel>();
        foreach (var state in new[] { ClipTestState.None, ClipTestState.Prepared, ClipTestState.Testing, ClipTestState.Ok, ClipTestState.Missing, ClipTestState.Canceled, ClipTestState.NotTested })
            test.Clips.Add(new ClipStatusViewModel { TestState = state });

        Assert.Equal("4", PrintingBookmarks.DoneClipsCount.GetValue(test, DateTime.Now));
    }
}
