namespace DORLELIO.Library.BlazorComponents.Updates.Logic;

/// <summary>
/// Describe a path in update info.
/// </summary>
public class UpdatePath
{
    /// <summary>
    /// Gets or sets the name.
    /// </summary>
    /// <value>
    /// The name.
    /// </value>
    public string Name { get; set; }

    /// <summary>
    /// Gets or sets the path.
    /// </summary>
    /// <value>
    /// The path.
    /// </value>
    public string Path { get; set; }
}
