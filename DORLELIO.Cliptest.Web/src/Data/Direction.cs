/*
 * Four sides in clockwise order, with ordinals Top 0 through Left 3.
 */
namespace DORLELIO.Cliptest.Web.Data
{
    public enum Direction
    {
        Top,
        Right,
        Bottom,
        Left
    }
}
