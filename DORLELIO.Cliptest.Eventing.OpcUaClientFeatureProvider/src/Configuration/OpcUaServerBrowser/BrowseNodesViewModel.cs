/*
 * Drives a dialog that connects an OPC UA client to one endpoint, shows the server's node tree and
 * the attributes of the selected node, and keeps a list of nodes whose values are monitored.
 * ConnectAndLoad creates the client once and then retries the connection every 10 seconds on a
 * background task until it succeeds or Dispose cancels it; after that it loads the root nodes and
 * resets the selections on the UI thread. Selecting a node reads its details into NodeValues, and
 * editing the "Value" row writes back to the server. MonitoringEnabled and single-item changes to
 * SelectedNodes add or remove monitored items, and monitored-item events update the matching
 * selected node.
 */
using DORLELIO.Cliptest.Base.GUI.Helpers;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.UA.Opc.Client.Extended;
using DORLELIO.UA.Opc.Client.Extended.Enums;
using DORLELIO.UA.Opc.Client.Extended.EventArgs;
using DORLELIO.UA.Opc.Client.Extended.Logging;
using Telerik.Windows.Controls;
using Telerik.Windows.Data;

namespace DORLELIO.Cliptest.Eventing.OpcUaClientFeatureProvider.Configuration.OpcUaServerBrowser
{
	/// <summary>
	/// Interaction logic for BrowseNodesViewModel.
	/// </summary>
	public class BrowseNodesViewModel : DialogViewModelBase
    {
        #region Fields

        /// <summary>
        /// Null until ConnectAndLoad runs, which is why most calls reach it through the
        /// null-conditional operator.
        /// </summary>
        private OpcClient _client;
        private bool _disposed;
        /// <summary>
        /// Cancelled only in Dispose and never replaced, so once the dialog is disposed no connect
        /// loop can keep running or start again.
        /// </summary>
        private readonly CancellationTokenSource _connectCts = new CancellationTokenSource();
        private ObservableItemCollection<NodeViewModel> _nodes;
        private ObservableItemCollection<NodeViewModel> _selectedNodes;
        private bool _monitoringEnabled;
        private NodeViewModel _selectedNodesNode;
        private ObservableItemCollection<BrowseNodeValuePair> _nodeValues;
        private NodeViewModel _selectedNode;
        #endregion //Fields

        #region Properties
        public PopupWindow Window { get; set; }

        public ICommand SaveCommand { get; private set; }

        public ICommand CloseCommand { get; private set; }

        public ICommand DeleteKeyCommand { get; private set; }

        /// <summary>
        /// The endpoint to conect to
        /// </summary>
        public string Endpoint { get; private set; }

        /// <summary>
        /// The user name to connect with
        /// </summary>
        public string User { get; private set; }

        /// <summary>
        /// The password to connect with
        /// </summary>
        public string Password { get; private set; }


        /// <summary>
        /// The nodes to show
        /// </summary>
        public ObservableItemCollection<NodeViewModel> Nodes
        {
            get => _nodes;
            set
            {
                if (_nodes == value) return;
                _nodes = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The list on selected nodes to monitor
        /// </summary>
        public ObservableItemCollection<NodeViewModel> SelectedNodes
        {
            get => _selectedNodes;
            set
            {
                if (_selectedNodes == value) return;
                _selectedNodes = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Determines if monitoring of the selected nodes is enabled
        /// </summary>
        public bool MonitoringEnabled
        {
            get => _monitoringEnabled;
            set
            {
                // Without this guard, setting true twice would register every selected node with
                // the client twice.
                if (_monitoringEnabled == value) return;

                if (value)
                {
                    // This loop covers nodes already in the list. Nodes added later while the flag
                    // is on are registered by SelectedNodes_CollectionChanged instead.
                    foreach (var node in SelectedNodes)
                    {
                        _client?.AddMonitoredItem(node.Id);
                    }
                }
                else
                {
                    foreach (var node in SelectedNodes)
                    {
                        _client?.RemoveMonitoredItem(node.Id);
                    }
                }
                // The flag is stored after the client calls. If there is no client yet, it still
                // flips even though nothing was registered.
                _monitoringEnabled = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The node selected in the SelectedNodes list
        /// </summary>
        public NodeViewModel SelectedNodesNode
        {
            get => _selectedNodesNode;
            set
            {
                if (_selectedNodesNode == value) return;
                _selectedNodesNode = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The details of the selected node
        /// </summary>
        public ObservableItemCollection<BrowseNodeValuePair> NodeValues
        {
            get => _nodeValues;
            set
            {
                if (_nodeValues == value) return;
                _nodeValues = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The selected node
        /// </summary>
        public NodeViewModel SelectedNode
        {
            get => _selectedNode;
            set
            {
                if (_selectedNode == value) return;
                _selectedNode = value;
                // Details are loaded before the notification, so NodeValues is already refilled
                // when bindings react to the new selection.
                LoadNodeDetails(_selectedNode);
                RaisePropertyChanged();
            }
        }
        #endregion //Properties

        /// <summary>
        /// Loads the child nodes for the given <see cref="NodeViewModel"/>
        /// </summary>
        /// <param name="node"></param>
        public void LoadChildNodes(NodeViewModel node)
        {
            try
            {
                // A node that already has children counts as loaded and is not browsed again. A
                // leaf stays empty, so each call browses it again and re-reads its value.
                if (node is null || node.ChildNodes.Any())
                {
                    return;
                }

                // With no client, childNodes is null, and the ReadValue branch below is skipped.
                var childNodes = _client?.BrowseNode(node.Id)
                    .Select(n => new NodeViewModel(n))
                    .ToList();

                // if the node has no children, request its current value from the OPC Server
                if (childNodes != null && !childNodes.Any())
                {
                    // The result of this call is not used here.
                    _client?.ReadValue(node.Id);
                }

                node.ChildNodes.AddRange(childNodes);
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, e);
            }
        }

        /// <summary>
        /// Chains to the parameterless constructor so the commands and collections exist before the
        /// connection data is stored.
        /// </summary>
        public BrowseNodesViewModel(string url, string user, string password)
            :this()
        {
            Endpoint = url;
            User = user;
            Password = password;
        }

        /// <summary>
        /// Returns at once, because the connection work runs on a background task. Event handlers
        /// are attached only when the client is created, so calling it again does not subscribe
        /// them twice.
        /// </summary>
        public void ConnectAndLoad()
        {
            try
            {
                if (_client is null)
                {
                    _client = new OpcClient();
                    _client.LogMessageAdded += _client_LogMessageAdded;
                    _client.MonitoredItemChanged += _client_MonitoredItemChanged;
                    _client.ConnectionChanged += _client_ConnectionChanged;
                }

                // StartNew with an async lambda returns a nested task that nobody awaits.
                // Exceptions thrown inside the loop therefore never reach the catch at the end of
                // this method.
                Task.Factory.StartNew(async () =>
                {
                    // The loop ends on a successful connect, on cancellation, or once the client
                    // reports it is connected. For example, a failed first attempt waits 10
                    // seconds and then tries again.
                    while (!_connectCts.IsCancellationRequested && !_client.IsConnected)
                    {
                        var result = _client?.Connect(Endpoint, User, Password);

                        if (result?.OperationStatus == OperationStatus.Success)
                        {
                            break;
                        }

                        try
                        {
                            // Passing the token lets Dispose end the 10-second wait at once
                            // instead of after the full delay.
                            await Task.Delay(TimeSpan.FromSeconds(10), _connectCts.Token);
                        }
                        catch (OperationCanceledException)
                        {
                            // Leaves without touching the UI, since the view model is being
                            // disposed.
                            return;
                        }
                    }

                    // Covers the case where the loop ended because cancellation was requested. It
                    // stops the UI update from running after disposal.
                    if (_connectCts.IsCancellationRequested)
                        return;

                    // Nodes, SelectedNodes and NodeValues are bound to the view, so they are
                    // changed on the dispatcher thread.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        // Root nodes are loaded only when the tree is empty, so a later reconnect
                        // keeps the tree that is already shown.
                        if (!Nodes.Any())
                        {
                            LoadRootNodes();
                        }

                        // Clear raises a Reset notification, which SelectedNodes_CollectionChanged
                        // does not act on.
                        SelectedNodes.Clear();
                        SelectedNode = Nodes.FirstOrDefault(n => n.IsRootNode);
                        NodeValues.Clear();
                    });
                });
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, e);
            }
        }

        /// <summary>
        /// Forwards the client's log messages to the application logger. If forwarding fails, the
        /// failure is logged as a warning.
        /// </summary>
        private void _client_LogMessageAdded(object? sender, LogMessageEventArgs e)
        {
            try
            {
                Logger.Log(e.LogMessage.LogLevel, e.LogMessage.Message, e.LogMessage.Exception);
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Warn, ex);
            }
        }

        private void _client_ConnectionChanged(object sender, ConnectionChangedEventArgs e)
        {
            try
            {
                // Only logs the new state; no other part of the view model reacts to connection
                // changes here.
                Logger.Log(LogLevels.Info, $"Client {Endpoint} changed status to {e.State}");
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Warn, ex);
            }
        }

        private void _client_MonitoredItemChanged(object sender, MonitoredItemEventArgs e)
        {
            if (e is null) return;
            // Matches on node Id and takes the first match only. Events for nodes not in
            // SelectedNodes are ignored.
            var node = SelectedNodes.FirstOrDefault(node => node.Id == e.NodeId);
            if (node is not null)
            {
                // Logged before the assignment below so the message still holds the old value.
                Logger.Log(LogLevels.Trace,$"Item {e.NodeId} changed from {node.CurrentValue} to value {e.Data} at {e.DataTimeStamp}");
                node.CurrentValue = e.Data;
                node.CurrentValueTimestamp = e.DataTimeStamp.ToLocalTime();
            }
        }

        /// <summary>
        /// Loads the details for the given <see cref="NodeViewModel"/>, such as Attributes, Properties, Methods...
        /// </summary>
        /// <param name="node"></param>
        public void LoadNodeDetails(NodeViewModel node)
        {
            try
            {
                // A null node leaves the previous details on screen, because the list is cleared
                // only after this check.
                if (node is null) return;
                // Cleared before the read, so a failed read or a null result leaves an empty
                // details list.
                NodeValues.Clear();

                var result = _client.ReadNode(node.Id, out var nodeDetails);

                if(result.OperationStatus != OperationStatus.Success)
                    return;

                if (nodeDetails is null)
                    return;

                // FirstOrDefault on a KeyValuePair struct returns a pair with a null key when
                // nothing matches. A found "Value" entry has a non-null key, so comparing against
                // default detects absence.
                var value = nodeDetails.FirstOrDefault(ni => ni.Key == "Value");
                if (!value.Equals(default(KeyValuePair<string, string>)))
                {
                    node.CurrentValue = value.Value;
                }

                var valueTimestamp = nodeDetails.FirstOrDefault(ni => ni.Key == "Value TimeStamp");
                if (!valueTimestamp.Equals(default(KeyValuePair<string, string>)))
                {
                    // If the timestamp cannot be parsed, the node keeps its previous
                    // CurrentValueTimestamp.
                    if (DateTime.TryParse(valueTimestamp.Value, out var dateValue))
                        node.CurrentValueTimestamp = dateValue.ToLocalTime();
                }

                // Each pair becomes a read-only row through the constructor's default. Value is
                // set in that constructor before the row is in any collection, so building the
                // rows triggers no writes.
                var nodeInfo = nodeDetails.Select(ni =>
                    new BrowseNodeValuePair(ni.Key, ni.Value)).ToList();

                // Only the "Value" row is editable. Edits to it go through NodeValues_ItemChanged
                // to WriteValue.
                var valueInfo = nodeInfo.FirstOrDefault(v => v.Name == "Value");
                if (valueInfo != null)
                {
                    valueInfo.IsReadOnly = false;
                }

                // Rows join the collection only here, after their values are set. From now on a
                // change to a row's Value raises ItemChanged.
                NodeValues.AddRange(nodeInfo);
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, e);
            }
        }

        private void LoadRootNodes()
        {
            // The browse runs on a background task, so this method returns before any root node is
            // added.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    // When there is no client, rootNodes is null.
                    var rootNodes = _client?.BrowseNodes().Select(n => new NodeViewModel(n)).ToList();

                    // Note: This can only be done on the UI thread
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        Nodes.AddRange(rootNodes);
                    });
                }
                catch (Exception e)
                {
                    Logger.Log(LogLevels.Error, e);
                }

            });
        }

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public BrowseNodesViewModel()
        {
            SaveCommand = new DelegateCommand(Save_ExecuteHandler);
            CloseCommand = new DelegateCommand(Close_ExecuteHandler);
            DeleteKeyCommand = new DelegateCommand(DeleteKey_ExecuteHandler);

            Nodes = new ObservableItemCollection<NodeViewModel>();
            SelectedNodes = new ObservableItemCollection<NodeViewModel>();
            // This subscription is what registers nodes added while monitoring is on, and
            // unregisters removed ones.
            SelectedNodes.CollectionChanged += SelectedNodes_CollectionChanged;
            NodeValues = new ObservableItemCollection<BrowseNodeValuePair>();
            // Lets an edit to the "Value" row turn into a write to the server.
            NodeValues.ItemChanged += NodeValues_ItemChanged;

            // In the designer, one sample node with one child is added so the tree has something
            // to show.
            if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
            {
                var node = new NodeViewModel()
                {
                    Id = "Design",
                    Name = "Design Name",
                    NodeType = NodeTypes.Variable,
                    ChildNodes = new ObservableItemCollection<NodeViewModel>
                    {
                        new()
                        {
                            Id = "Sub Design",
                            Name = "Sub Design Name",
                            NodeType = NodeTypes.Method
                        }
                    }
                };

                Nodes.Add(node);
            }
        }
        #endregion //Constructors

        private void NodeValues_ItemChanged(object? sender, ItemChangedEventArgs<BrowseNodeValuePair> e)
        {
            // A write needs a selected node, because the value is written to SelectedNode's Id.
            if (e is null || SelectedNode is null) return;
            // Every row except "Value" is read-only, so changes to other rows are ignored.
            if (e.Item.Name != "Value") return;
            _client?.WriteValue(SelectedNode.Id, e.Item.Value);
        }

        /// <summary>
        /// Called when something in the selected nodes collection changes when monitoring is turned on
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SelectedNodes_CollectionChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            try
            {
                // Only single-item Add and Remove are handled. Multi-item changes, Reset, Replace
                // and Move fall through and change no monitored items.
                switch (e.Action)
                {
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                        if (e.NewItems.Count != 1) break;
                        if (e.NewItems[0] is not NodeViewModel node) break;
                        // A node added while monitoring is off is registered later, when
                        // MonitoringEnabled is turned on.
                        if (MonitoringEnabled)
                        {
                            _client?.AddMonitoredItem(node.Id);
                        }
                        break;
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                        if (e.OldItems.Count != 1) break;
                        if (e.OldItems[0] is not NodeViewModel oldNode) break;
                        // Removal is sent even when monitoring is off, so the client may be asked
                        // to remove an item it never added.
                        _client?.RemoveMonitoredItem(oldNode.Id);
                        break;
                }
            }
            catch (Exception ex)
            {
                // Errors go to the log with LogDestination.None.
                Logger.Log(LogLevels.Error, ex, LogDestination.None);
            }
        }

        #region Command Handlers

        private void Save_ExecuteHandler(
            object parameter)
        {
            // closes window and sets DialogResult = true
            RadWindowDialogCloser.SetDialogResult(Window, true);
        }

        private void DeleteKey_ExecuteHandler(
            object parameter)
        {
            try
            {
                // Nothing is highlighted in the monitor list, so there is nothing to delete.
                if (SelectedNodesNode is null) return;

                // The Remove notification makes SelectedNodes_CollectionChanged unregister the
                // node from monitoring.
                SelectedNodes.Remove(SelectedNodesNode);

                if (SelectedNodes.Any())
                {
                    // Highlights the last remaining node so repeated presses of the delete key
                    // keep removing entries.
                    SelectedNodesNode = SelectedNodes.Last();
                }

            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, e);
            }
        }

        private void Close_ExecuteHandler(
          object parameter)
        {
            // closes window and sets DialogResult = false
            RadWindowDialogCloser.SetDialogResult(Window, false);
        }
        #endregion

        #region IDisposable
        /// <summary>
        /// Implements the Dispose pattern
        /// </summary>
        protected override void Dispose(
            bool disposing)
        {
            // Makes repeated Dispose calls harmless.
            if (_disposed)
                return;

            if (disposing)
            {
                // Cancelled first so the connect loop stops before the client is disconnected and
                // disposed under it.
                _connectCts.Cancel();

                if(SelectedNodes is not null)
                    SelectedNodes.CollectionChanged -= SelectedNodes_CollectionChanged;

                if(NodeValues is not null)
                    NodeValues.ItemChanged -= NodeValues_ItemChanged;


                // Handlers are detached before Disconnect so events raised during teardown do not
                // reach this view model.
                if (_client is not null)
                {
                    _client.LogMessageAdded -= _client_LogMessageAdded;
                    _client.ConnectionChanged -= _client_ConnectionChanged;
                    _client.MonitoredItemChanged -= _client_MonitoredItemChanged;
                    _client.Disconnect();
                    _client.Dispose();
                }
            }

            _disposed = true;
            base.Dispose(disposing);
        }
        #endregion //IDisposable
    }
}
