using System.Reflection;
using System.Runtime.CompilerServices;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.ViewClient.GUI.Events;
using DORLELIO.Cliptest.Base.GUI.ViewModels.Test;
using DORLELIO.Cliptest.ViewClient.GUI.Enums;
using DORLELIO.Cliptest.ViewClient.GUI.ViewModels;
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

    // an operator's login as MainViewModel raises it (HandleUserLogin) reaches both operator headers; the variant lock's
    // refresh that follows the flag goes through WPF's Application, which does not load here
    [Theory]
    [InlineData(typeof(ExtendedOperatorHeaderViewModel), "OnUserLoggedIn")]
    [InlineData(typeof(OperatorHeaderViewModel), "MainViewModel_UserLoggedIn")]
    public void OperatorLoginMarksTheHeaderLoggedIn(Type header, string handler)
    {
        var vm = RuntimeHelpers.GetUninitializedObject(header);
        var login = new AuthenticationEventArgs("boss", OperatorGroups.Operator, LoginDialogSources.Login, false);

        var refresh = Assert.Throws<TargetInvocationException>(() => header.GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(vm, new object[] { null, login }));

        Assert.IsType<TypeInitializationException>(refresh.InnerException);
        Assert.True((bool)header.GetProperty("UserIsLoggedIn")!.GetValue(vm)!);
    }

    // closing the program disposes each operator window (OperatorWindowManager.Dispose): its own clean-up and the base's run once
    [Fact]
    public void OperatorWindowIsDisposedOnClose()
    {
        var window = (OperatorWindowViewModel)RuntimeHelpers.GetUninitializedObject(typeof(OperatorWindowViewModel));

        window.Dispose();

        Assert.True((bool)typeof(OperatorWindowViewModel).GetField("_disposed", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(window)!);
    }
}
