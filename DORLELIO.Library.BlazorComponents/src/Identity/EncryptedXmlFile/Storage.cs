/*
 * Keeps the identity users and roles in memory and persists them as encrypted XML in a single
 * file. Load records the file path, decrypts the file text with Helper.Decrypt, deserializes it
 * into a temporary Storage and takes over its lists. Save serializes this whole object, encrypts
 * it and overwrites the recorded path, so it needs a prior Load call. Both methods report errors
 * by returning false with the exception as an out value, and log them when a Logger is set.
 */
using Microsoft.Extensions.Logging;
using DORLELIO.Library.BlazorComponents.Misc;
using System.Xml.Serialization;

namespace DORLELIO.Library.BlazorComponents.Identity.EncryptedXmlFile
{
    public enum ApplicationUserType
    {
        LocalUser,
        SuperUser,
        DomainUser,
        DomainGroup
    }

    public class Storage
    {
        /// <summary>
        /// Only Load sets this path, and Save writes to it.
        /// </summary>
        [XmlIgnore] private string _file;

        public List<ApplicationUser> Users { get; set; }
        

        public List<ApplicationRole> Roles { get; set; }

        [XmlIgnore]
        public ILogger<object>? Logger { get; set; }

        public Storage()
        {
            Users = new List<ApplicationUser>();
            Roles = new List<ApplicationRole>();
        }

        public bool Load(string file, out Exception exception)
        {
            exception = null;
            try
            {
                _file = file;
                // A missing file is reported as a failure but leaves _file set, so a later Save
                // creates the file.
                if (!File.Exists(file))
                {
                    string errMessage = "File " + file + " does not exist";
                    Logger?.Log(LogLevel.Warning, errMessage);
                    exception = new Exception(errMessage);
                    return false;
                }

                string txt = File.ReadAllText(file);

                // An empty file counts as success and keeps the current Users and Roles lists.
                if (string.IsNullOrEmpty(txt))
                {
                    Logger?.Log(LogLevel.Debug, "File " + file + " is empty");
                    return true;
                }

                string decrypted = Helper.Decrypt(txt);

                Storage st = Helper.Deserialize<Storage>(System.Xml.Linq.XElement.Parse(decrypted));

                // The deserialized lists replace the current ones rather than being merged into
                // them.
                Users = st.Users;
                Roles = st.Roles;

                return true;
            }
            catch (Exception ex)
            {
                Logger?.Log(LogLevel.Critical, ex, string.Empty);
                exception = ex;
                return false;
            }
        }

        public bool Save(out Exception exception)
        {
            exception = null;
            try
            {
                string xml = Helper.Serialize(this, null)?.ToString();
                string encrypted = Helper.Encrypt(xml);
                File.WriteAllText(_file, encrypted);
                return true;
            }
            catch (Exception ex)
            {
                Logger?.Log(LogLevel.Critical, ex, string.Empty);
                exception = ex;
                return false;
            }
        }
    }
}
