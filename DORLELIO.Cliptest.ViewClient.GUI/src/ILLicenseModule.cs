/// <summary>
/// Declares an internal class that has no members of its own.
/// </summary>
internal class ILLicenseModule
{
}
