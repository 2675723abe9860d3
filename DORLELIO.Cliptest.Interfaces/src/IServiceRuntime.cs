using DORLELIO.Cliptest.Base.DataTypes.Configs.Service;

namespace DORLELIO.Cliptest.Interfaces;

/// <summary>
/// The service runtime interface
/// </summary>
public interface IServiceRuntime : IDisposable {

  /// <summary>
  /// The event that is raised when basic configuration has changed
  /// </summary>
  event EventHandler BasicConfigurationChanged;

  /// <summary>
  /// The service name
  /// </summary>
  string Name { get; }

  /// <summary>
  /// The service description
  /// </summary>
  string Description { get; }

  /// <summary>
  /// Starts the service.
  /// </summary>
  /// <param name="config"></param>
  /// <returns></returns>
  bool Start(AppConfigService config);

  /// <summary>
  /// Stops the service.
  /// </summary>
  /// <param name="reason">The reason.</param>
  void Stop(string reason);
}
