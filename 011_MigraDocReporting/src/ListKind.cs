/*
 * Three list styles: none, numbered or bulleted.
 */
namespace MigraDocReporting
{
    public enum ListKind
    {
        None,
        Numbered,
        Bulleted
    } ;
}
