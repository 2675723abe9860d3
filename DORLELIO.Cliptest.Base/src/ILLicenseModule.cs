/// <summary>
/// Empty internal type with no members, visible only inside its assembly.
/// </summary>
internal class ILLicenseModule
{
}
