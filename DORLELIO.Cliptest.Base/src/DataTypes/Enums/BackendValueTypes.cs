/*
 * Keys two backend values: ProjectName is 0 and CountEmptyTestsOnly is 1.
 */
namespace DORLELIO.Cliptest.Base.DataTypes.Enums;
public enum BackendValueTypes : int
{
    ProjectName,
    CountEmptyTestsOnly,
}
