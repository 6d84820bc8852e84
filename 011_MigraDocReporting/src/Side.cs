/*
 * The four sides of a box, listed clockwise starting from Top.
 */
namespace MigraDocReporting
{
    public enum Side
    {
        Top,
        Right,
        Bottom,
        Left
    } ;
}
