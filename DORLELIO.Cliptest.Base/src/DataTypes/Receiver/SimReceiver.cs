/*
 * Simulates a clip receiver: callers pass a clip status and address to simulate, which raises
 * DataReceived as a real receiver would. StartReceiving and StopReceiving start or stop a
 * background loop only when autoSimEnabled is set, and that loop calls the parameterless simulate
 * with a pause of DELAY milliseconds.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Xml.Linq;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Interfaces;
using System.Xml.Serialization;

namespace DORLELIO.Cliptest.Base.DataTypes.Receiver {
  public class SimReceiver : IClipReceiver {
    private int DELAY;

    private List<string> tokenlist;
    private Random random;
    private bool threadStop;

    public bool autoSimEnabled;

    private Thread simThread;

    public bool IsReceiving { get; private set; }

    public string Name => nameof(SimReceiver);

    public ReceiverType ReceiverType => ReceiverType.ComPort;

    public ReceiverStatistic Statistic { get; } = new ReceiverStatistic();


    public void simulate() {
    }

    /// <summary>
    /// Writes the address onto the caller's status object itself before raising the event, so
    /// handlers see that address.
    /// </summary>
    public void simulate(string address, ClipStatus state) {
      state.Address = address;
      DataReceived?.Invoke(this, new ClipReceivedEventArgs(state));
    }

    public void StartReceiving() {
      if (autoSimEnabled) {
        startAutoSim();
      }
    }

    public void startAutoSim() {
      threadStop = false;
      simThread = new Thread(simulatedClipReceiver);
      simThread.Start();
    }

    /// <summary>
    /// Only sets the flag. The loop exits after its current sleep, and the thread is not joined.
    /// </summary>
    public void stopAutoSim() {
      threadStop = true;
    }


    public void StopReceiving() {

      if (autoSimEnabled) {
        stopAutoSim();
      }
    }

    public XElement GetInfo() {
      return new XElement("cs_SimReceiver");
    }

    private void simulatedClipReceiver() {
      while (!threadStop) {
        simulate();
        Thread.Sleep(DELAY);
      }
    }

    public event EventHandler<ClipReceivedEventArgs> DataReceived;

    /// <summary>
    /// Disposing stops the loop even when autoSimEnabled is false.
    /// </summary>
    public void Dispose() => stopAutoSim();
  }

}
