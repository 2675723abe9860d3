/*
 * Tests the receiver layer: an RS232 receiver reading clip frames through a socat pseudo-terminal
 * pair, a receiver given a port that does not exist, the scanner message decoder and the simulated
 * receiver. The serial test builds a ReceiverSetting from the receiver defaults, subscribes to
 * DataReceived, starts receiving and waits on a BlockingCollection for the decoded ClipStatus
 * values. PtyPair owns the socat process and a temporary folder holding both links; it is declared
 * before the receiver, so it is disposed after it.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Receiver;
using DORLELIO.Cliptest.Base.DataTypes.Receiver.ProtocolDecoder;
using DORLELIO.Cliptest.Base.Events;

namespace Cliptest.Tests;

public class ReceiverTests
{
    /// <summary>A socat pseudo-terminal pair: the receiver opens Device, the test writes the receiver's bytes into Tool.</summary>
    private sealed class PtyPair : IDisposable
    {
        /// <summary>
        /// Each pair gets its own temporary folder, so parallel tests never share link paths.
        /// </summary>
        private readonly string _dir = Directory.CreateTempSubdirectory("cliptest-pty").FullName;
        private readonly Process _socat;

        public PtyPair()
        {
            // The two -d flags make socat print notices on standard error, which the next line
            // reads to learn when the pair is ready.
            _socat = Process.Start(new ProcessStartInfo("socat", $"-d -d pty,raw,echo=0,link={Device} pty,raw,echo=0,link={Tool}") { RedirectStandardError = true })!;
            // The links can appear before raw mode is set; the pair is ready once socat's transfer loop starts.
            Task.Run(() => { string? line; while ((line = _socat.StandardError.ReadLine()) != null && !line.Contains("starting data transfer loop")) { } }).Wait(5000);
            // Even after the notice or its 5-second timeout, both link files must exist before the
            // receiver can open Device; this polls every 20 ms for up to 5 more seconds.
            var sw = Stopwatch.StartNew();
            while (!(File.Exists(Device) && File.Exists(Tool)) && sw.ElapsedMilliseconds < 5000)
                Thread.Sleep(20);
        }

        public string Device => Path.Combine(_dir, "device");

        public string Tool => Path.Combine(_dir, "tool");

        /// <summary>
        /// Killing socat removes the pseudo-terminals; waiting for its exit comes before deleting
        /// the folder that holds the links.
        /// </summary>
        public void Dispose()
        {
            _socat.Kill();
            _socat.WaitForExit();
            Directory.Delete(_dir, true);
        }
    }

    /// <summary>
    /// Only the port name changes from the receiver's default serial settings; the protocol and the
    /// inversion flag come from each test case.
    /// </summary>
    private static ReceiverSetting Setting(string port, ReceiverProtocols protocol, bool invert)
    {
        var comPort = RS232SettingsBase.GetDefaults(RS232DeviceType.Receiver);
        comPort.PortName = port;
        return new ReceiverSetting { Name = "R1", ComPort = comPort, Protocol = protocol, InvertClipStates = invert };
    }

    /// <summary>
    /// Every case puts the bytes 0x0A 0x1B 0x2C 0x3D in the frame, and the test expects them back
    /// as the address text "0A1B2C3D".
    /// </summary>
    [Theory]
    [InlineData(ReceiverProtocols.TRB10L, false, new byte[] { 1, 2, 3, 4, 5, 0x20, 6, 7, 0x0A, 0x1B, 0x2C, 0x3D, 8, 9 }, ClipState.NotPressed)]
    [InlineData(ReceiverProtocols.TRB10L, true, new byte[] { 1, 2, 3, 4, 5, 0x21, 6, 7, 0x0A, 0x1B, 0x2C, 0x3D, 8, 9 }, ClipState.NotPressed)]
    [InlineData(ReceiverProtocols.TRB10S, false, new byte[] { 1, 0x05, 0x0A, 0x1B, 0x2C, 0x3D, 2 }, ClipState.NotPressed)]
    [InlineData(ReceiverProtocols.TRB10S, false, new byte[] { 1, 0x10, 0x0A, 0x1B, 0x2C, 0x3D, 2 }, ClipState.Pressed)]
    public void Rs232ReceiverDecodesFramesFromSerialPort(ReceiverProtocols protocol, bool invert, byte[] frame, ClipState expected)
    {
        using var pty = new PtyPair();
        var clips = new BlockingCollection<ClipStatus>();
        // The handler is attached before StartReceiving, so no frame decoded right after the start
        // can be lost.
        using var receiver = new RS232Receiver(Setting(pty.Device, protocol, invert));
        receiver.DataReceived += (s, e) => e.Clips.ForEach(clips.Add);
        receiver.StartReceiving();
        Assert.True(receiver.IsReceiving);

        // The frame arrives in two pieces: the decoder keeps the first until the rest is there.
        using (var tool = new FileStream(pty.Tool, FileMode.Open, FileAccess.Write))
        {
            // Three bytes are written and flushed, then the test waits 100 ms before sending the
            // rest, so the two pieces are likely to reach the receiver in separate reads.
            tool.Write(frame, 0, 3);
            tool.Flush();
            Thread.Sleep(100);
            tool.Write(frame, 3, frame.Length - 3);
        }

        // The 5-second timeout makes the test fail rather than hang when no clip is decoded.
        Assert.True(clips.TryTake(out var clip, 5000));
        Assert.Equal("0A1B2C3D", clip.Address);
        Assert.Equal(expected, clip.State);
        receiver.StopReceiving();
        Assert.False(receiver.IsReceiving);
    }

    [Fact]
    public void Rs232ReceiverWithoutDeviceIsNotReceiving()
    {
        // A device path that does not exist must leave the receiver stopped without StartReceiving
        // throwing.
        using var receiver = new RS232Receiver(Setting(Path.Combine(Path.GetTempPath(), "cliptest-no-such-port"), ReceiverProtocols.TRB10S, false));
        receiver.StartReceiving();
        Assert.False(receiver.IsReceiving);
    }

    [Fact]
    public void ScannerDecoderStripsPrefixMatchesAndTransforms()
    {
        var board = new ScannerMessageSetting { Id = Guid.NewGuid(), MatchPattern = "^B", MessageType = ScannerMessageType.Board, TransformPattern = @"\d+", Comment = "board" };
        var config = new ScannerMessageConfiguration { Required = new List<ScannerMessageSetting> { board, new ScannerMessageSetting { Id = Guid.NewGuid(), MatchPattern = "^O", MessageType = ScannerMessageType.Order } } };

        // With a prefix length of 2, "01B-12-34" becomes "B-12-34", which matches "^B"; the data
        // "1234" shows that every \d+ match ("12" and "34") is joined.
        var message = ScannerDecoder.DecodeMessage("01B-12-34", config, 2);
        Assert.Equal((ScannerMessageType.Board, "1234", "B-12-34", board.Id), (message.MessageType, message.Data, message.RawData, message.MessageSettingId));

        // Input that matches no pattern keeps its prefix in RawData.
        var unknown = ScannerDecoder.DecodeMessage("01X-12", config, 2);
        Assert.Equal((ScannerMessageType.Unknown, "01X-12"), (unknown.MessageType, unknown.RawData));
    }

    [Fact]
    public void SimReceiverRaisesSimulatedClip()
    {
        using var receiver = new SimReceiver();
        ClipReceivedEventArgs received = null;
        receiver.DataReceived += (s, e) => received = e;
        // The event is read right after simulate returns, so this relies on DataReceived being
        // raised before the call returns.
        receiver.simulate("0A1B2C3D", new ClipStatus { State = ClipState.Pressed });
        var clip = Assert.Single(received.Clips);
        Assert.Equal(("0A1B2C3D", ClipState.Pressed), (clip.Address, clip.State));
    }
}
