/*
 * Builds, lists, removes and launches update packages, each a zip archive that holds a Package.xml
 * produced by serializing an UpdateInfo. Backup and CreateUpdateFromUpload stage content in a
 * temporary folder and zip each staged subfolder. They then write Package.xml and zip the whole
 * temporary folder into the update folder. GetAvailableVersions reads those XML entries back and
 * records each archive's path, which Delete and Update then act on. Every public method catches
 * all exceptions, logs them as critical through the shared static Logger (which may be null), and
 * returns an empty list, false or null instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using Microsoft.Extensions.Logging;
using static DORLELIO.Library.BlazorComponents.Misc.Helper;

namespace DORLELIO.Library.BlazorComponents.Updates.Logic;

/// <summary>
/// Helper for updating.
/// </summary>
public static class UpdateHelper
{
    /// <summary>
    /// Folder used for uploads.
    /// </summary>
    public static string UploadFolder { get; set; }

    /// <summary>
    /// Folder used for updates.
    /// </summary>
    public static string UpdateFolder { get; set; }

    /// <summary>
    /// Logger to collect log information.
    /// </summary>
    public static ILogger<object> Logger { get; set; }

    /// <summary>
    /// Get all available updates.
    /// </summary>
    /// <returns>Info about available updates.</returns>
    public static IEnumerable<UpdateInfo> GetAvailableVersions(string updateFolder)
    {
        var files = new List<UpdateInfo>();

        try
        {
            // Only zip files directly inside the folder are found; subfolders are not searched.
            var paths = Directory.GetFiles(updateFolder, "*.zip");
            foreach (var path in paths)
            {
                using var archive = System.IO.Compression.ZipFile.OpenRead(path);
                // EndsWith here is case-sensitive. Each matching entry yields its own UpdateInfo,
                // so an archive with two XML entries produces two results that share one path.
                foreach (var entry in archive.Entries.Where(e => e.FullName.EndsWith(".xml")))
                {
                    using var reader = new StreamReader(entry.Open());
                    var info = UpdateInfo.FromString(reader.ReadToEnd());
                    // PathToUpdateFile is marked XmlIgnore, so it never comes from the XML and has
                    // to be set here.
                    info.PathToUpdateFile = path;

                    files.Add(info);
                }
            }

            return files;
        }
        catch (Exception ex)
        {
            // Any single failure, such as a missing folder, a corrupt archive or invalid XML,
            // discards every entry already collected and yields an empty list.
            Logger?.LogCritical(ex, "");
            return new List<UpdateInfo>();
        }
    }

    /// <summary>
    /// Delete a <see cref="UpdateInfo"/>.
    /// </summary>
    /// <param name="updateInfo">Info to delete.</param>
    /// <returns>True, if success.</returns>
    public static bool Delete(UpdateInfo updateInfo)
    {
        try
        {
            // A file that is already gone counts as success, so deleting the same info twice
            // returns true both times.
            if (!File.Exists(updateInfo.PathToUpdateFile))
            {
                return true;
            }
            File.Delete(updateInfo.PathToUpdateFile);
            return true;
        }
        catch (Exception ex)
        {
            Logger?.LogCritical(ex, "");
            return false;
        }
    }

    /// <summary>
    /// Start update process.
    /// </summary>
    /// <param name="updateInfo">Info to update.</param>
    public static void Update(UpdateInfo updateInfo)
    {
        try
        {
            Logger?.LogTrace("Update started");

            // The updater must sit in an Updater subfolder of the application base directory.
            // DirectoryCopy skips folders of that name, so backups never contain it.
            var updaterPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Updater", "DORLELIO.Service.Updater.exe");
            if (!File.Exists(updaterPath))
            {
                Logger?.LogWarning($"Updater not found at {updaterPath}");
                return;
            }

            // The package path is wrapped in double quotes so that a path containing spaces
            // reaches the updater as one argument.
            var startInfo = new ProcessStartInfo
            {
                FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Updater", "DORLELIO.Service.Updater.exe"),
                RedirectStandardInput = true,
                RedirectStandardError = true,
                RedirectStandardOutput = true,
                Arguments = @"""" + updateInfo.PathToUpdateFile + @"""",
                UseShellExecute = false,
                CreateNoWindow = true,
                ErrorDialog = false,
                WindowStyle = ProcessWindowStyle.Hidden
            };

            Logger?.LogInformation("Try update of file " + updateInfo.PathToUpdateFile + " with updater at " + startInfo.FileName);

            var process = Process.Start(startInfo);
            Logger?.LogDebug($"Started update process with id {process?.Id}");

            // No handlers are attached to the redirected output and error streams. Reading them
            // asynchronously only drains the pipes, so the child is not blocked by full buffers
            // while this method waits.
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            // This blocks the calling thread until the updater process exits.
            process.WaitForExit();
            Logger?.LogDebug("Update completed");
        }
        catch (Exception ex)
        {
            Logger?.LogCritical(ex, "");
        }
    }

    /// <summary>
    /// Create update to backup current installation.
    /// </summary>
    /// <param name="configurationFolder">Path to configuration folder.</param>
    /// <param name="tempFolder">Path to temporary folder.</param>
    /// <param name="updateFolder">Path to update folder.</param>
    /// <returns>Created update info.</returns>
    public static UpdateInfo Backup(string configurationFolder, string tempFolder, string updateFolder)
    {
        try
        {
            Logger?.LogDebug("Try creating backup");

            // If there is no entry assembly, name is null and the archive name starts with an
            // underscore followed by the timestamp.
            var name = Assembly.GetEntryAssembly()?.GetName().Name;

            if (!Directory.Exists(tempFolder))
            {
                Directory.CreateDirectory(tempFolder);
            }

            // Only files directly in tempFolder are removed here. Any subfolders stay and are
            // included in the final archive.
            foreach (var file in Directory.EnumerateFiles(tempFolder))
            {
                File.Delete(file);
            }

            // Both copies go through DirectoryCopy, which overwrites existing files and omits
            // every folder named Updater.
            DirectoryCopy(AppDomain.CurrentDomain.BaseDirectory, Path.Combine(tempFolder, "Installation"));
            DirectoryCopy(configurationFolder, Path.Combine(tempFolder, "Configuration"));

            // Each staged folder is zipped on its own and then deleted. This leaves tempFolder
            // holding Installation.zip, Configuration.zip and, next, Package.xml.
            System.IO.Compression.ZipFile.CreateFromDirectory(Path.Combine(tempFolder, "Installation"), Path.Combine(tempFolder, "Installation.zip"));
            System.IO.Compression.ZipFile.CreateFromDirectory(Path.Combine(tempFolder, "Configuration"), Path.Combine(tempFolder, "Configuration.zip"));

            Directory.Delete(Path.Combine(tempFolder, "Installation"), true);
            Directory.Delete(Path.Combine(tempFolder, "Configuration"), true);

            var info = new UpdateInfo
            {
                Product = name,
                Version = $"{Assembly.GetEntryAssembly()?.GetName().Version}",
                Type = "Backup",
                Created = DateTime.Now
            };
            // These entries pair a name with the directory it belongs to. Backup uses plain names,
            // while CreateUpdateFromUpload uses names ending in .zip.
            info.UpdatePaths.Add(new UpdatePath { Name = "Installation", Path = AppDomain.CurrentDomain.BaseDirectory });
            info.UpdatePaths.Add(new UpdatePath { Name = "Configuration", Path = configurationFolder });

            // ToString serializes the info as XML. This becomes the .xml entry that
            // GetAvailableVersions later reads back.
            File.WriteAllText(Path.Combine(tempFolder, "Package.xml"), $"{info}");

            if (!Directory.Exists(updateFolder))
            {
                Directory.CreateDirectory(updateFolder);
            }

            // The yyyyMMddHHmmss stamp has one-second resolution. A second package created in the
            // same second targets an existing file, so CreateFromDirectory throws, and the catch
            // block returns null.
            var fullName = Path.Combine(updateFolder, $"{name}_{DateTime.Now:yyyyMMddHHmmss}.zip");

            // The outer archive therefore nests the inner zips alongside Package.xml.
            System.IO.Compression.ZipFile.CreateFromDirectory(tempFolder, fullName);

            info.PathToUpdateFile = fullName;

            // The temporary folder itself is removed, not just its contents. The next call
            // recreates it.
            Directory.Delete(Path.Combine(tempFolder), true);

            return info;
        }
        catch (Exception ex)
        {
            // On failure, whatever was already staged in tempFolder is left in place.
            Logger?.LogCritical(ex, "");
            return null;
        }
    }

    /// <summary>
    /// Create update from upload.
    /// </summary>
    /// <param name="version">Version string.</param>
    /// <param name="configurationFolder">Path to configuration folder.</param>
    /// <param name="tempFolder">Path to temporary folder.</param>
    /// <param name="uploadFolder">Path to upload folder.</param>
    /// <param name="updateFolder">Path to update folder.</param>
    /// <returns>Created update info.</returns>
    public static UpdateInfo CreateUpdateFromUpload(string version, string configurationFolder, string tempFolder, string uploadFolder,
        string updateFolder)
    {
        try
        {
            var name = Assembly.GetEntryAssembly()?.GetName().Name;

            if (!Directory.Exists(tempFolder))
            {
                Directory.CreateDirectory(tempFolder);
            }

            foreach (var file in Directory.EnumerateFiles(tempFolder))
            {
                File.Delete(file);
            }

            // The upload folder is copied and then deleted entirely, folder included. Any Updater
            // subfolder it contains is skipped by the copy but still lost by the delete.
            DirectoryCopy(uploadFolder, Path.Combine(tempFolder, "Installation"));
            Directory.Delete(uploadFolder, true);

            System.IO.Compression.ZipFile.CreateFromDirectory(Path.Combine(tempFolder, "Installation"),
                Path.Combine(tempFolder, "Installation.zip"));

            Directory.Delete(Path.Combine(tempFolder, "Installation"), true);

            var info = new UpdateInfo
            {
                Product = name,
                Version = version,
                Type = "Upload",
                Created = DateTime.Now,
            };

            info.UpdatePaths.Add(new UpdatePath { Name = "Installation.zip", Path = AppDomain.CurrentDomain.BaseDirectory });
            info.UpdatePaths.Add(new UpdatePath { Name = "Configuration.zip", Path = configurationFolder });

            File.WriteAllText(Path.Combine(tempFolder, "Package.xml"), $"{info}");

            if (!Directory.Exists(updateFolder))
            {
                Directory.CreateDirectory(updateFolder);
            }

            var fullName = Path.Combine(updateFolder, $"{name}_{DateTime.Now:yyyyMMddHHmmss}.zip");

            System.IO.Compression.ZipFile.CreateFromDirectory(tempFolder, fullName);

            info.PathToUpdateFile = fullName;

            Directory.Delete(Path.Combine(tempFolder), true);

            return info;
        }
        catch (Exception ex)
        {
            Logger?.LogCritical(ex, "");
            return null;
        }
    }

    /// <summary>
    /// Remove all uploaded files.
    /// </summary>
    /// <param name="uploadFolder">Path to upload folder.</param>
    public static void CleanupUploads(string uploadFolder)
    {
        try
        {
            // A missing upload folder is treated as nothing to clean.
            if (!Directory.Exists(uploadFolder))
            {
                return;
            }

            // Only top-level files are deleted; subfolders and the folder itself remain.
            var files = Directory.GetFiles(uploadFolder);
            foreach (var file in files)
            {
                File.Delete(file);
            }
        }
        catch (Exception ex)
        {
            Logger?.LogCritical(ex, "");
        }
    }

    /// <summary>
    /// Copy folder content to another folder.
    /// </summary>
    /// <param name="sourceDirName">Source directory to copy.</param>
    /// <param name="destDirName">Target directory.</param>
    private static void DirectoryCopy(string sourceDirName, string destDirName)
    {
        // The copy is recursive and is used only by Backup and CreateUpdateFromUpload. Their catch
        // blocks absorb the DirectoryNotFoundException thrown below.
        var dir = new DirectoryInfo(sourceDirName);

        if (!dir.Exists)
        {
            throw new DirectoryNotFoundException("Source directory does not exist or could not be found: " + sourceDirName);
        }

        var dirs = dir.GetDirectories();

        // CreateDirectory does nothing when the folder exists, so repeated copies merge into the
        // same destination.
        Directory.CreateDirectory(destDirName);

        var files = dir.GetFiles();
        foreach (var file in files)
        {
            var filePath = Path.Combine(destDirName, file.Name);
            // Passing true overwrites existing files, so files from a previous copy are replaced
            // rather than causing an error.
            file.CopyTo(filePath, true);
        }

        foreach (var subDir in dirs)
        {
            // The name check is exact and case-sensitive and applies at every depth, so any folder
            // named Updater is skipped wherever it appears.
            if (subDir.Name == "Updater")
            {
                continue;
            }

            var destinationPath = Path.Combine(destDirName, subDir.Name);
            DirectoryCopy(subDir.FullName, destinationPath);
        }
    }
}
