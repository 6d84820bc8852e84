/*
 * Horizontal alignments; HtmlWriter renders Start the same as Left.
 */
namespace MigraDocReporting
{
    public enum TextAlignment
    {
        Left,
        Start,
        Center,
        Right,
        Justify
    }
}
