using System;
namespace DORLELIO.Cliptest.Interfaces;

/// <summary>
/// WebComponent interface for access websites within cliptest
/// </summary>
public interface IWebComponent : IDisposable {
  /// <summary>
  /// gets the webcomponent identifier
  /// </summary>
  Guid Id { get; }

  /// <summary>
  /// gets the webcomponent name
  /// </summary>
  string Name { get; }

  /// <summary>
  /// indicates the current status of a webcomponent
  /// </summary>
  Type Status { get; }
}
