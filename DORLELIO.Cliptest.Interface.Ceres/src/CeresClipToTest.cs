/*
 * Holds an int Led and a Workplace string; the two-argument constructor chains to the empty one,
 * then sets both.
 */
namespace DORLELIO.Cliptest.Interface.Ceres;

public class CeresClipToTest
{
    public int Led { get; set; }
    public  string Workplace { get; set; }

    public CeresClipToTest()
    {
    }

    public CeresClipToTest(int led, string workplace) : this()
    {
        Led = led;
        Workplace = workplace;
    }
}
