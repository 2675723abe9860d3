using System.Xml.Linq;

namespace DORLELIO.Cliptest.Interfaces;

/// <summary>
/// basic communication interface used to access COM or socket communication
/// </summary>
public interface IDevice {
  /// <summary>
  /// device name (needed to identify device)
  /// </summary>
  string Name { get; }

  /// <summary>
  /// device type information
  /// </summary>
  string Description { get; }

  /// <summary>
  /// data received event for serial port communication
  /// </summary>
  event EventHandler<EventArgs>? DataReceived;

  /// <summary>
  /// Gets a value indicating whether this instance is connected.
  /// </summary>
  /// <value>
  /// <c>true</c> if this instance is connected; otherwise, <c>false</c>.
  /// </value>
  bool IsConnected { get; }

  /// <summary>
  /// initializes the Connection
  /// </summary>
  bool Connect();

  /// <summary>
  /// Disconnects the connection.
  /// </summary>
  bool Disconnect();

  /// <summary>
  /// reads data from device
  /// </summary>
  /// <returns></returns>
  object? Read();

  /// <summary>
  /// sends the given object to the destination
  /// </summary>
  /// <param name="value"></param>
  /// <returns></returns>
  bool Write(object value);

  /// <summary>
  /// gets information about the device implementation
  /// </summary>
  /// <returns></returns>
  XElement GetInfo();

  /// <summary>
  /// disposes the device and releases all resources
  /// </summary>
  void Dispose();
}
