/*
 * Kind of scan code sequence: clip test, empty test, or optional.
 */
namespace DORLELIO.Cliptest.Base.DataTypes.Enums;

public enum ScanCodeSequenceTypes 
{
	Cliptest,
	Emptytest,
	Optional,
}
