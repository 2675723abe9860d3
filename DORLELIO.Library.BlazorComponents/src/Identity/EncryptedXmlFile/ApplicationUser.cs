namespace DORLELIO.Library.BlazorComponents.Identity.EncryptedXmlFile
{
    /// <summary>
    /// An account of the encrypted XML login store; Roles holds the ids of its roles, RoleNames their names.
    /// </summary>
    public class ApplicationUser
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public string UserName { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public bool EmailConfirmed { get; set; }
        public string PasswordHash { get; set; }
        public string Sid { get; set; }
        public ApplicationUserType UserType { get; set; }
        public string AuthenticationType { get; set; }
        public List<Guid> Roles { get; set; } = new List<Guid>();
        public List<string> RoleNames { get; set; } = new List<string>();
    }

    public class ApplicationRole
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public string Name { get; set; }
    }
}
