using System.Data.Common;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text.Json;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Base.Misc
{
    // Members the backends (042) and the SQL settings views call.
    public static partial class Helper
    {
        /// <summary>
        /// Reads settings from <paramref name="path"/> (relative to SettingsBase.DefaultFolder); the defaults if none can be read.
        /// </summary>
        public static T LoadSettings<T>(string path, LogDestination logDestination = LogDestination.Default) where T : SettingsBase
        {
            var result = SettingsBase.Read<T>(path);
            if (result.Exception != null)
            {
                Logger.Log(LogLevels.Error, $"Settings {path} could not be read", result.Exception, logDestination);
            }
            return result.CurrentSettings ?? result.DefaultSettings;
        }

        /// <summary>
        /// Writes the list as JSON, first to a .tmp file that then replaces the file; a list not loaded (null) writes nothing.
        /// </summary>
        public static async Task<ReturnContainer> SaveListToJson<T>(IEnumerable<T> list, string fileName)
        {
            if (list == null) return new ReturnContainer(ResultCode.Error, "No list to write to " + fileName);
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(fileName)!);
                var tmpFile = Path.ChangeExtension(fileName, "tmp");
                await File.WriteAllTextAsync(tmpFile, JsonSerializer.Serialize(list)).ConfigureAwait(false);
                File.Move(tmpFile, fileName, true);
                return new ReturnContainer(ResultCode.OK);
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, "Could not write " + fileName, ex);
                return new ReturnContainer(ResultCode.Error, ex.Message);
            }
        }

        /// <summary>
        /// Reads a list written by <see cref="SaveListToJson{T}"/>; an empty list if the file does not exist, null if it cannot be read.
        /// </summary>
        public static IEnumerable<T> LoadListFromJson<T>(string fileName)
        {
            try
            {
                return File.Exists(fileName) ? JsonSerializer.Deserialize<List<T>>(File.ReadAllText(fileName)) : new List<T>();
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, "Could not read " + fileName, ex);
                return null;
            }
        }

        /// <summary>
        /// Whether the current user is granted <paramref name="accessRight"/> on the directory (and no rule denies it).
        /// Where there are no ACLs (not Windows), the owner's read and write bits decide.
        /// </summary>
        public static bool DirectoryHasPermission(string directoryPath, FileSystemRights accessRight)
        {
            if (string.IsNullOrEmpty(directoryPath) || !Directory.Exists(directoryPath)) return false;
            try
            {
                if (!OperatingSystem.IsWindows())
                {
                    const UnixFileMode readWrite = UnixFileMode.UserRead | UnixFileMode.UserWrite;
                    return (File.GetUnixFileMode(directoryPath) & readWrite) == readWrite;
                }

                var identity = WindowsIdentity.GetCurrent();
                var allowed = false;
                var rules = new DirectoryInfo(directoryPath).GetAccessControl().GetAccessRules(true, true, typeof(SecurityIdentifier));
                foreach (FileSystemAccessRule rule in rules)
                {
                    if ((rule.FileSystemRights & accessRight) != accessRight) continue;
                    if (identity.User != rule.IdentityReference && identity.Groups?.Contains(rule.IdentityReference) != true) continue;
                    if (rule.AccessControlType == AccessControlType.Deny) return false;
                    allowed = true;
                }
                return allowed;
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Warn, ex);
                return false;
            }
        }

        public static string BuildConnectionString(string servername, string database, bool useIntegratedSecurity, string username, string password, int? connectTimeout = null)
        {
            // the settings pages have no encryption field: no encryption demanded (Microsoft.Data.SqlClient demands it by default since version 4)
            var builder = new DbConnectionStringBuilder { ["data source"] = servername, ["initial catalog"] = database, ["encrypt"] = false };
            if (useIntegratedSecurity)
            {
                builder["integrated security"] = true;
            }
            else
            {
                builder["user id"] = username;
                builder["password"] = password;
            }
            if (connectTimeout.HasValue)
            {
                builder["connect timeout"] = connectTimeout.Value;
            }
            return builder.ConnectionString;
        }

        public static bool ParseConnectionString(string connectionString, out string servername, out string database, out bool useIntegratedSecurity, out string username, out string password)
        {
            servername = database = username = password = null;
            useIntegratedSecurity = false;
            try
            {
                var builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
                string Value(string key) => builder.TryGetValue(key, out var value) ? value?.ToString() : null;
                servername = Value("data source");
                database = Value("initial catalog");
                username = Value("user id");
                password = Value("password");
                useIntegratedSecurity = bool.TryParse(Value("integrated security"), out var integrated) && integrated;
                return !string.IsNullOrEmpty(servername);
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Warn, ex);
                return false;
            }
        }
    }
}
