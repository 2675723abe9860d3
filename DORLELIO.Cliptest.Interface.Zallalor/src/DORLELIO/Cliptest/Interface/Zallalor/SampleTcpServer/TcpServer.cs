using DORLELIO.Cliptest.Base.DataTypes.Enums;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace DORLELIO.Cliptest.Interface.Zallalor.SampleTcpServer
{
	public class TcpServer
	{
		TcpListener _listener;
		TcpClient _client;

		System.Threading.CancellationTokenSource _stopExec;
		System.Threading.CancellationTokenSource _stopRead;
		string _pathToResponseTextFile;

		void Log(LogLevels level, string message, Exception ex = null)
		{
		}

		private void ReadDataFromNetworkStream(NetworkStream stream)
		{
			try
			{
				if (_client == null || stream == null)
					return;
				int bufferSize = _client.ReceiveBufferSize;
				byte[] buffer = new byte[bufferSize];
				// data holds at most two receive buffers, so a message longer than that is cut
				// short.
				byte[] data = new byte[bufferSize * 2];
				int totalBytesRead = 0;
				while (true)
				{
					// Each read is capped at the space left in data, so data never overflows; once
					// it is full, the next read asks for zero bytes, returns 0 and is treated as a
					// closed client.
					int bytesToRead = (data.Length - totalBytesRead) > buffer.Length ? buffer.Length : (data.Length - totalBytesRead);
					var sizeReadTask = Task<int>.Factory.FromAsync(stream.BeginRead, stream.EndRead, buffer, 0, bytesToRead, stream);
					if (sizeReadTask.IsCanceled)
						return;
					if (sizeReadTask.Result <= 0)
					{
						// signals closed client
						stream.Close();
						break;
					}
					Array.Copy(buffer, 0, data, totalBytesRead, sizeReadTask.Result);
					totalBytesRead += sizeReadTask.Result;
					// A read that fills the whole buffer means more data is likely queued, so loop
					// without waiting.
					if (sizeReadTask.Result >= bufferSize)
						continue; // complete buffer full. most likely more stuff to read
					else
					{ // possibly done reading the whole thing. Even if not, we can't just wait
						if (stream.DataAvailable == false)
						{
							// A short read may still be followed by more data; one 10 ms wait
							// decides whether the message is complete.
							System.Threading.Thread.Sleep(10); // let other data come in. 10 ms is a lot in the grand scheme of things
							if (stream.DataAvailable == false) // still not getting more data... assume we're done.
								break;
						}
					}
				}
				if (totalBytesRead <= 0)
					return;
				Array.Resize(ref data, totalBytesRead);
				Log(LogLevels.Trace, $"Received {totalBytesRead} bytes of data.");

				// convert to string
				var stringResult = new string(Encoding.ASCII.GetString(data, 0, totalBytesRead).Where(c => !char.IsControl(c)).ToArray());
				Log(LogLevels.Trace, $"Message: {stringResult}. (filtered)");
				// Every received message gets the same reply, whatever it contains.
				SendDataAutoReply(_pathToResponseTextFile);
			}
			catch (Exception ex)
			{
				Log(LogLevels.Error, ex.ToString(), ex);
				// just swallow network errors before we implement something proper
			}
		}

		public void Start(int port, string pathToResponseTextFile)
		{
			// A null path becomes empty, so File.Exists is false and the "not found" text is sent
			// instead of throwing.
			_pathToResponseTextFile = pathToResponseTextFile ?? string.Empty;
			_stopExec = new System.Threading.CancellationTokenSource();
			_listener = new TcpListener(IPAddress.Any, port);
			Log(LogLevels.Trace, $"Start listening on: {_listener.LocalEndpoint}");
			_listener.Start();
			AcceptClient();

		}

		public void Stop()
		{
			Log(LogLevels.Trace, $"Stop listening on: {_listener.LocalEndpoint}");
			if (_client != null)
			{
				// Reading is cancelled before the client is closed, and the short sleep lets
				// pending continuations see the cancellation.
				_stopRead?.Cancel();
				System.Threading.Thread.Sleep(10);
				// Only close network stream. We're going to keep listening for new clients.
				_client.Close();
				_client = null;
			}
			_stopExec?.Cancel();
			System.Threading.Thread.Sleep(10);
			_listener.Stop();
		}

		private void AcceptClient()
		{
			var acceptTask = Task.Factory.FromAsync<TcpClient>(_listener.BeginAcceptTcpClient, _listener.EndAcceptTcpClient, state: _listener);
			// probably would be wiser to handle all responses in the same continuation...
			// but whatever
			acceptTask.ContinueWith((ant) => { Log(LogLevels.Error, ant.Exception.ToString()); }, TaskContinuationOptions.OnlyOnFaulted)
				.ContinueWith((task) => { AcceptClient(); }, _stopExec.Token, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.Current); // restart accepting client
			// On success, the accepted client is handled and accepting restarts; on failure, the
			// chain above logs and restarts instead. Cancelling _stopExec ends both chains.
			acceptTask.ContinueWith((task) => { OnAcceptConnection((task as Task<TcpClient>).Result); AcceptClient(); }, _stopExec.Token, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.Current)
				.ContinueWith((ant) => { Log(LogLevels.Error, ant.Exception.ToString()); }, TaskContinuationOptions.OnlyOnFaulted);
		}

		private void OnAcceptConnection(TcpClient tcpClient)
		{
			// Only one client is served at a time; a new connection cancels and closes the
			// previous one.
			if (_client != null)
			{ // already have a client
				_stopRead.Cancel();
				System.Threading.Thread.Sleep(10);
				_client.Close();
			}
			_client = tcpClient;
			// The OS default is multiplied by ten; this size also fixes the buffers in
			// ReadDataFromNetworkStream.
			_client.ReceiveBufferSize = _client.ReceiveBufferSize * 10; // 2kb receive buffer is quite small... we'll use at least 20kb. I've observed failures when sending large positon assy messages though...
			Log(LogLevels.Info, $"New client connected from ip: {tcpClient.Client.RemoteEndPoint}");
			_stopRead = new System.Threading.CancellationTokenSource();
			Task.Factory.StartNew(() => { Read(tcpClient); }, _stopRead.Token)
				.ContinueWith((ant) => { Log(LogLevels.Error, ant.Exception.ToString()); }, TaskContinuationOptions.OnlyOnFaulted);

		}

		private void Read(TcpClient tcpClient)
		{
			try
			{
				if (tcpClient.Connected == false)
					return;
				// read without waiting for new clients to connect
				var readTask = Task.Factory.StartNew(() => { ReadDataFromNetworkStream(tcpClient?.GetStream()); }, _stopRead.Token);
				// Whether the read fails or succeeds, one of these chains calls Read again, so
				// reading continues until the client disconnects or _stopRead is cancelled.
				readTask.ContinueWith((ant) => { Log(LogLevels.Error, ant.Exception.ToString()); }, TaskContinuationOptions.OnlyOnFaulted) // on success or failure, recursivly call read again until client disconnects
					.ContinueWith((task) => { Read(tcpClient); }, _stopRead.Token, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.Current);
				readTask.ContinueWith((task) => { Read(tcpClient); }, _stopRead.Token, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.Current)
					.ContinueWith((ant) => { Log(LogLevels.Error, ant.Exception.ToString()); }, TaskContinuationOptions.OnlyOnFaulted);
			}
			catch (Exception e)
			{
				Log(LogLevels.Error, e.ToString(), e);
			}
		}

		/// <summary>
		/// Sends contents of a file
		/// </summary>
		/// <param name="path">Path to a readable file</param>
		private void SendDataAutoReply(string path)
		{
			try
			{
				if (_client == null)
				{
					Log(LogLevels.Warn, "Client is null");
					return;
				}
				if (_client.Connected == false)
				{
					Log(LogLevels.Warn, "Client is not connected!");
					return;
				}
				var stream = _client.GetStream();
				if (stream.CanWrite == false)
				{
					Log(LogLevels.Warn, "Can't write to stream!");
					return;
				}
				// When the file is missing, the reply is an error text rather than nothing, so the
				// client always gets an answer.
				SendDataToStream(stream, Encoding.ASCII.GetBytes(File.Exists(path) ? File.ReadAllText(path) : "File " + path + " not found"));
			}
			catch (Exception e)
			{
				Log(LogLevels.Error, e.ToString(), e);
			}
		}

		private void SendDataToStream(NetworkStream dataStream, byte[] data)
		{
			var task = Task.Factory.FromAsync(dataStream.BeginWrite, dataStream.EndWrite, data, 0, data.Length, dataStream);
			// Blocks until the write completes, so the trace log only follows a finished write.
			task.Wait();
			Log(LogLevels.Trace, $"Successfully written {data.Length} bytes to stream.");
		}
	}
}
