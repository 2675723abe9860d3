/*
 * Captures process-wide facts once, when the type is initialized: culture, entry-assembly
 * metadata, paths, and the current Windows identity with its administrator role. Static readonly
 * initializers run in declaration order, and later fields read earlier ones, so reordering them
 * can leave a dependency null.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace DORLELIO.UA;

public static class AppInfo
{
    public static readonly CultureInfo CultureInfo = CultureInfo.CurrentCulture;
    public static readonly Assembly ApplicationAssembly = Assembly.GetEntryAssembly();
    /// <summary>
    /// An assembly without a GuidAttribute gets Guid.Empty.
    /// </summary>
    public static readonly Guid ApplicationGuid = new Guid(ApplicationAssembly.GetCustomAttribute<GuidAttribute>()?.Value ?? Guid.Empty.ToString());
    public static readonly AssemblyName ApplicationAssemblyName = ApplicationAssembly.GetName();
    public static readonly string ApplicationName = ApplicationAssemblyName.Name;
    public static readonly string ApplicationVersion = ApplicationAssemblyName.Version.ToString();
    public static readonly string ApplicationIdentification = $"{ApplicationName} {ApplicationVersion}";
    public static readonly string ApplicationProduct = ((AssemblyProductAttribute)ApplicationAssembly.GetCustomAttributes(typeof(AssemblyProductAttribute), true)[0]).Product;
    public static readonly string ApplicationCompany = ((AssemblyCompanyAttribute)ApplicationAssembly.GetCustomAttributes(typeof(AssemblyCompanyAttribute), true)[0]).Company;
    public static readonly string ApplicationCopyright = ((AssemblyCopyrightAttribute)ApplicationAssembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), true)[0]).Copyright;
    public static readonly string ApplicationLocation = ApplicationAssembly.Location;
    public static readonly string ApplicationDirectory = Path.GetDirectoryName(ApplicationLocation);
    /// <summary>
    /// A shared, machine-wide data folder rather than a per-user one, joined with a fixed vendor
    /// folder and the application name.
    /// </summary>
    public static readonly string ApplicationDataDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Northwind Software", ApplicationName);
    public static readonly string MachineName = Environment.MachineName;
    public static readonly WindowsIdentity Identity = WindowsIdentity.GetCurrent();
    public static readonly WindowsPrincipal Principal = new WindowsPrincipal(Identity);
    /// <summary>
    /// True only when the process token carries the Administrators role; under UAC, an
    /// administrator running without elevation reads false.
    /// </summary>
    public static readonly bool IsAdministrator = Principal.IsInRole(WindowsBuiltInRole.Administrator);
}
