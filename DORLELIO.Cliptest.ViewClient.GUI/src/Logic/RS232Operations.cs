using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Receiver;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Interfaces;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.DataAccess;

namespace DORLELIO.Cliptest.ViewClient.GUI.Logic
{
	/// <summary>
	///     Operations class that manages Scanners and Receivers
	/// </summary>
	public class RS232Operations : IDisposable
	{
		#region --- Variables ---

		private TaskFactory _taskFactory = new TaskFactory();

		private CancellationTokenSource _sendCTS;
		private CancellationTokenSource _receiverCTS;

		private bool _disposed;
		private bool _isRunning;

		#endregion

		#region --- Public Properties ---

		/// <summary>
		///     List of active Scanners
		/// </summary>
		public List<ScannerOperations> Scanners { get; set; }

		/// <summary>
		///     List of active Receivers
		/// </summary>
		public List<ReceiverOperations> Receivers { get; set; }

		/// <summary>
		///     Receiver Messages
		/// </summary>
		public BlockingCollection<ClipStatus> ReceiverMessages { get; private set; } = new BlockingCollection<ClipStatus>();

		/// <summary>
		///     Scanner Messages
		/// </summary>
		public BlockingCollection<ScannerMessage> ScannerMessages { get; private set; } = new BlockingCollection<ScannerMessage>();

		public event EventHandler<ScannerReceivedEventArgs> ScanReceived;
		#endregion


		#region --- EventHandler Methods ---

		protected void OnScanReceived(ScannerReceivedEventArgs e)
		{
			ScanReceived?.Invoke(this, e);
		}


		#endregion

		#region --- Private Methods ---

		/// <summary>
		///     Queues the data received from a Scanner
		/// </summary>
		/// <param name="e"></param>
		private void iReceiver_DataReceived(object sender, EventArgs e)
		{
			var receivedArgs = e as ScannerReceivedEventArgs;

			// Events whose arguments are not ScannerReceivedEventArgs are ignored.
			if (receivedArgs == null)
				return;

			//add message into the local queue for lagging it and keeping sequence
			ScannerMessages.Add(receivedArgs.Data);
		}

		/// <summary>
		///     Method for Scanner activation
		/// </summary>
		private void StartScanners(IEnumerable<ScannerSetting> scanners, ScannerMessageConfiguration configuration)
		{
			if (_isRunning)
				return;

			//check if atleast one scanner is active
			if (scanners.Count(scn => scn.IsEnabled) == 0)
				return;

			_sendCTS = new CancellationTokenSource();

			//start the Scanner Task and create Scanners that are active
			_taskFactory.StartNew(StartScanSendThread);

			Scanners = new List<ScannerOperations>();

			foreach (var scanner in scanners)
			{
				var newScanner = new ScannerOperations(scanner, configuration);

				// Every configured scanner is added, including disabled ones, so Scanners follows
				// the settings order. Only enabled RS232 scanners are subscribed and started.
				Scanners.Add(newScanner);

				//no need to create new instance for inactive scanner
				if (scanner.IsEnabled && scanner.Type == ScannerTypes.RS232)
				{
					newScanner.DataReceived += iReceiver_DataReceived;
					// The result of Start is written back into the setting, which shows whether
					// this port is receiving.
					scanner.IsReceiving = newScanner.Start();
				}
			}
		}

		/// <summary>
		///     Method for stopping the Scanner Thread and dispose all instances
		/// </summary>
		private void StopScanners()
		{
			if (!_isRunning)
				return;

			//for null checking of the Scanners
			var scanner = Scanners is not null;

			//dispose the instances of Scanners
			if (scanner)
			{
				foreach (var iScn in Scanners)
				{
					iScn.Stop(); // clean operation, stops inner thread, opens and close serial port

					iScn.Dispose(); // remove hanging serial port, if stopped and closed during debugging

					iScn.DataReceived -= iReceiver_DataReceived;
				}
			}

			Scanners = null;

			//cancel the Scanner Thread
			if (_sendCTS != null)
				_sendCTS.Cancel();
		}


		private void StartScanSendThread()
		{
			var isCancellationRequested = false;

			while (!isCancellationRequested)
			{
				try
				{
					// Take blocks until a message arrives or the token is cancelled. Cancellation
					// throws OperationCanceledException, which ends the loop.
					var scannerMessage = ScannerMessages.Take(_sendCTS.Token);

					// The event is raised on the task that drains the queue, one message at a time
					// in the order the messages were queued.
					OnScanReceived(new ScannerReceivedEventArgs() { Data = scannerMessage });
				}
				catch (OperationCanceledException)
				{
					break;
				}
				catch (Exception ex)
				{
					// Any other failure is logged and the loop goes on with the next scan.
					Logger.Log(LogLevels.Error, ex.Message, ex);
				}

				// The token is also checked after each delivered message, so a cancel between
				// messages stops the loop. Messages still queued at that point are not raised.
				isCancellationRequested = _sendCTS.IsCancellationRequested;
			}
		}


		private void iReceiver_ClipReceived(object sender, EventArgs e)
		{
			var clipReceived = e as ClipReceivedEventArgs;

			if (clipReceived == null)
				return;

			// One event can carry several clips. Each is queued separately, in the order given.
			foreach (var clip in clipReceived.Clips)
				ReceiverMessages.Add(clip);
		}

		/// <summary>
		///     Method for Receiver activation
		/// </summary>
		private void StartReceivers(IEnumerable<ReceiverSetting> receivers)
		{
			if (_isRunning)
				return;

			//check if atleast 1 receiver is active
			if (receivers.Count(rcv => rcv.IsEnabled) == 0)
				return;

			_receiverCTS = new CancellationTokenSource();

			//start the Go Handler Task
			_taskFactory.StartNew(StartGOSendThread);

			Receivers = new List<ReceiverOperations>();
			foreach (var receiver in receivers)
			{
				var newReceiver = new ReceiverOperations(receiver);

				Receivers.Add(newReceiver);

				//no need to create new instance for inactive receiver
				if (receiver.IsEnabled)
				{
					newReceiver.DataReceived += iReceiver_ClipReceived;
					receiver.IsReceiving = newReceiver.Start();
				}
			}
		}

		/// <summary>
		///     Method for stopping the Receiver Thread and dispose all instances
		/// </summary>
		private void StopReceivers()
		{
			if (!_isRunning)
				return;

			if (Receivers != null)
			{
				foreach (var iRcv in Receivers)
				{
					// The handler is removed before Stop, so clips arriving during shutdown are
					// not queued.
					iRcv.DataReceived -= iReceiver_ClipReceived;

					iRcv.Stop();

					iRcv.Dispose();
				}
			}

			Receivers = null;

			if (_receiverCTS != null)
				_receiverCTS.Cancel();
		}

		private void StartGOSendThread()
		{
			var isCancellationRequested = false;

			while (!isCancellationRequested)
			{
				try
				{
					var msg = ReceiverMessages.Take(_receiverCTS.Token);

					// Each clip is sent as its own container, in queue order, under the action the service reads a client's clip status by.
					var data = new DataContainer(ProcessActions.SendClipStatusFromClientToServer, Helper.Serialize(msg));

					Communication.SendData(data);

					Logger.Log(LogLevels.Trace, $"Scanner message was sent (MsgId: {data})");
				}
				catch (OperationCanceledException)
				{
					break;
				}
				catch (Exception ex)
				{
					Logger.Log(LogLevels.Error, ex.Message, ex);
				}

				isCancellationRequested = _receiverCTS.IsCancellationRequested;
			}
		}

		#endregion

		#region --- Public Methods ---

		/// <summary>
		///     Start the Receivers and Scanners
		/// </summary>
		public void StartScannersAndReceivers(IEnumerable<ScannerSetting> scanners, ScannerMessageConfiguration configuration, IEnumerable<ReceiverSetting> receivers)
		{
			StartScanners(scanners, configuration);

			StartReceivers(receivers);

			// The flag is set only after both start calls, because StartScanners and
			// StartReceivers return early while it is true. StopScanners and StopReceivers do
			// nothing unless it is true.
			_isRunning = true;
		}

		/// <summary>
		///     Stop the Receivers and Scanners
		/// </summary>
		public void StopScannersAndReceivers()
		{
			try
			{
				StopScanners();

				StopReceivers();

				_isRunning = false;
			}
			catch (Exception ex)
			{
				Logger.Log(DORLELIO.Cliptest.Base.DataTypes.Enums.LogLevels.Fatal, ex);
				// The flag is cleared even after a failure, so a later start is not blocked by the
				// early return.
				_isRunning = false;
			}
		}
		#endregion


		#region --- IDisposable ---

		/// <summary>
		///     Dispose method for cleanup
		/// </summary>
		/// <param name="disposing"></param>
		protected virtual void Dispose(bool disposing)
		{
			// Repeated calls to Dispose do nothing.
			if (_disposed)
				return;

			if (disposing)
			{
				StopScannersAndReceivers();

				// The token sources are disposed only after StopScannersAndReceivers has had the
				// chance to cancel them.
				if (_sendCTS != null)
				{
					_sendCTS.Dispose();
					_sendCTS = null;
				}

				if (_receiverCTS != null)
				{
					_receiverCTS.Dispose();
					_receiverCTS = null;
				}
			}

			_disposed = true;
		}

		/// <summary>
		///     IDisposable implementation
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion
	}
}
