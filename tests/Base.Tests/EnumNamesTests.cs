using DORLELIO.Cliptest.Base.DataTypes.Enums;

namespace Cliptest.Tests;

public class EnumNamesTests
{
    [Theory]
    [InlineData(typeof(ScannerMessageType))]
    [InlineData(typeof(ScanCodeSequenceTypes))]
    [InlineData(typeof(UserInterfaceTypes))]
    [InlineData(typeof(BaudRates))]
    [InlineData(typeof(StatusDetailKeys))]
    [InlineData(typeof(StatusMessageDescriptions))]
    public void EachValueHasOneName(Type enumType) =>
        Assert.Equal(Enum.GetNames(enumType).Length, Enum.GetValues(enumType).Cast<object>().Distinct().Count());
}
