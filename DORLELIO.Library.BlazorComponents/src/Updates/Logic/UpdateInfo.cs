using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using System.Xml.Serialization;
using static DORLELIO.Library.BlazorComponents.Misc.Helper;

namespace DORLELIO.Library.BlazorComponents.Updates.Logic;

/// <summary>
/// Info about the update.
/// </summary>
public class UpdateInfo
{
    /// <summary>
    /// Name of the product.
    /// </summary>
    public string Product { get; set; }

    /// <summary>
    /// The filename.
    /// </summary>
    public string FileName => new FileInfo(PathToUpdateFile).Name;

    /// <summary>
    /// Version of the available update.
    /// </summary>
    public string Version { get; set; }

    /// <summary>
    /// Type of update.
    /// </summary>
    public string Type { get; set; }

    /// <summary>
    /// Array of paths which could be updated.
    /// </summary>
    [XmlArray("UpdatePaths")]
    [XmlArrayItem("UpdatePath")]
    public List<UpdatePath> UpdatePaths { get; set; }

    /// <summary>
    /// The created date.
    /// </summary>
    public DateTime Created { get; set; }

    /// <summary>
    /// Full path to the update file. This path is set by update manager.
    /// </summary>
    [XmlIgnore]
    public string PathToUpdateFile { get; set; }

    #region constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="UpdateInfo"/> class.
    /// </summary>
    public UpdateInfo()
    {
        // The list starts empty so Backup and CreateUpdateFromUpload can add paths right after
        // construction.
        UpdatePaths = new List<UpdatePath>();
    }

    #endregion

    #region public methods

    /// <summary>
    /// Returns a string that represents the current object.
    /// </summary>
    /// <returns>A string that represents the current object.</returns>
    public override string ToString()
    {
        // This produces the XML written as Package.xml, so changing it changes the package format
        // that FromString reads back.
        return Serialize(this).ToString();
    }

    /// <summary>
    /// Convert a string to an object of <see cref="UpdateInfo"/>.
    /// </summary>
    /// <param name="content">Content as string.</param>
    /// <returns>An instance of <see cref="UpdateInfo"/>.</returns>
    public static UpdateInfo FromString(string content)
    {
        // This throws on content that is not well-formed XML. GetAvailableVersions catches that
        // and returns an empty list.
        var xDoc = XElement.Parse(content);

        // PathToUpdateFile is never filled from the XML, so callers set it after parsing.
        return Deserialize<UpdateInfo>(xDoc);
    }

    #endregion

}
