using DORLELIO.Cliptest.Base.DataTypes.Enums;

namespace Cliptest.Tests;

public class EnumNamesTests
{
    // .NET prints a value with several names under any one of them: each value of these enums has one name.
    [Theory]
    [InlineData(typeof(TestType))]
    [InlineData(typeof(TestStatus))]
    [InlineData(typeof(TestResult))]
    [InlineData(typeof(ClipTestState))]
    [InlineData(typeof(ClipState))]
    [InlineData(typeof(BoardStatus))]
    [InlineData(typeof(ScannerMessageType))]
    [InlineData(typeof(ScanCodeSequenceTypes))]
    [InlineData(typeof(UserInterfaceTypes))]
    [InlineData(typeof(BaudRates))]
    [InlineData(typeof(StatusDetailKeys))]
    [InlineData(typeof(StatusMessageDescriptions))]
    public void EachValueHasOneName(Type enumType)
        => Assert.Equal(Enum.GetNames(enumType).Length, Enum.GetValues(enumType).Cast<object>().Distinct().Count());
}
