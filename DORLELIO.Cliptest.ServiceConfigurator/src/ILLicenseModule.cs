/*
 * Declares an empty internal class that holds no state or behavior.
 */
using System.Runtime.CompilerServices;

using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;

internal class ILLicenseModule
{
}
