/*
 * Names six heading levels; Level1 has the underlying value 0.
 */
namespace MigraDocReporting
{
    public enum HeadingLevel
    {
        Level1,
        Level2,
        Level3,
        Level4,
        Level5,
        Level6
    } ;
}
