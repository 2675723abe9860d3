/*
 * Holds one LED number paired with a workplace name, set either through the two-argument
 * constructor or through the properties after using the parameterless one.
 */
namespace DORLELIO.Cliptest.Interface.DRARIVEX4;

public class Drarivex4ClipToTest
{
    #region PROPERTIES

    public int Led { get; set; }
    public string Workplace { get; set; }
    #endregion PROPERTIES

    public Drarivex4ClipToTest(int led, string workplace) : this()
    {
        Led = led;
        Workplace = workplace;
    }

    #region CONSTRUCTOR

    public Drarivex4ClipToTest()
    {
    }

    #endregion CONSTRUCTOR
}
