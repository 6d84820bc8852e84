/*
 * Turns a single heading level number into its label text.
 */
namespace MigraDocReporting
{
    public interface IHeadingLabeler
    {
        string Format(int level);
    }
}
