using System.Reflection;
using System.Runtime.CompilerServices;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.DataAccess;
using DORLELIO.Cliptest.ViewClient.GUI;
using DORLELIO.Cliptest.ViewClient.GUI.ViewModels;
using Newtonsoft.Json;

namespace Cliptest.Tests;

/// <summary>
/// Pushes of the service as Communication (011) receives them from the hub: the JSON DataContainer of 045's
/// SendDataToClient, built as 043's ClientProcessor builds it. MainViewModel and the operator window's view model
/// cannot be constructed here (WPF dispatcher, windows), so they are made without their constructors.
/// </summary>
public class ServicePushTests
{
    [Fact]
    public void NextScanPushShowsTheExpectedScanOnTheOperatorWindows()
    {
        var vm = (MainViewModel)RuntimeHelpers.GetUninitializedObject(typeof(MainViewModel));
        var windows = new OperatorWindowManager();
        var window = (OperatorWindowViewModel)RuntimeHelpers.GetUninitializedObject(typeof(OperatorWindowViewModel));
        windows.OperatorWindows.Add(window);
        typeof(MainViewModel).GetField("opWindowManager", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(vm, windows);
        var onPush = (EventHandler<ClientCallbackEventArgs>)Delegate.CreateDelegate(typeof(EventHandler<ClientCallbackEventArgs>), vm, "OnServicePush");
        Communication.DataChanged += onPush;
        try
        {
            var next = new ScannerMessageSetting { MessageType = ScannerMessageType.Custom, Comment = "Scan the board label" };
            var push = new DataContainer(ProcessActions.ServiceNextScan, Helper.Serialize(next, false), new ResultMessage(ResultCode.Success));

            typeof(Communication).GetMethod("ProcessReceivedMessage", BindingFlags.Static | BindingFlags.NonPublic)!.Invoke(null, [JsonConvert.SerializeObject(push)]);

            Assert.Equal("Scan the board label", window.ScanText);
        }
        finally
        {
            Communication.DataChanged -= onPush;
        }
    }
}
