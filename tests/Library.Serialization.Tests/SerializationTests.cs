/*
 * Checks that the XML serializer round-trips a small class with the default encoding and with a
 * given one, and that it refuses null input in both directions.
 */
using DORLELIO.Library.Serialization;

namespace Cliptest.Tests;

public class Sample
{
    public string Name { get; set; }
    /// <summary>
    /// The property is initialized so the test's collection initializer can add to it.
    /// </summary>
    public List<int> Values { get; set; } = new();
}

public class SerializationTests
{
    [Fact]
    public void ObjectIsSerializedAndReadBack()
    {
        var element = Serialization.Serialize(new Sample { Name = "Board Ä1", Values = { 3, 5 } });

        // The root element takes the class name, and the non-ASCII character must survive the
        // round trip.
        Assert.Equal("Sample", element.Name.LocalName);
        var back = Serialization.Deserialize<Sample>(element);
        Assert.Equal("Board Ä1", back.Name);
        Assert.Equal(new[] { 3, 5 }, back.Values);
    }

    [Fact]
    public void ObjectIsSerializedWithTheGivenEncoding()
    {
        var element = Serialization.Serialize(new Sample { Name = "Board Ä1" }, System.Text.Encoding.Unicode);

        Assert.Equal("Board Ä1", Serialization.Deserialize<Sample>(element).Name);
    }

    [Fact]
    public void NullInputIsRefused()
    {
        Assert.Throws<ArgumentNullException>(() => Serialization.Serialize<Sample>(null));
        Assert.Throws<ArgumentNullException>(() => Serialization.Deserialize<Sample>(null));
    }
}
