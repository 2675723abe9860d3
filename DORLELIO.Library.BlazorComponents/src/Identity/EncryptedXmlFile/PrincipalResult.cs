/*
 * Carries the directory principals found by a lookup, together with a failure flag, an error text
 * and an exception. The failure constructor supplies an empty principal list, the list-only
 * constructor marks success with no error, and no constructor sets Exception.
 */
using System.DirectoryServices.AccountManagement;

namespace DORLELIO.Library.BlazorComponents.Identity.EncryptedXmlFile;

public class PrincipalResult
{
    public bool Failed { get; set; }
    public string Error { get; set; }
    public Exception Exception { get; set; }
    public ICollection<Principal> Principals { get; set; }

    public PrincipalResult(bool failed, string error)
        : this(new List<Principal>(), failed, error) { }

    public PrincipalResult(ICollection<Principal> principals)
        : this(principals, false, null) { }

    public PrincipalResult(ICollection<Principal> principals, bool failed, string error)
    {
        Failed = failed;
        Error = error;
        Principals = principals;
    }
}
