/*
 * The outcome of a save; HtmlReporter.Save maps exception types onto the error values.
 */
namespace MigraDocReporting
{
    public enum SaveResult
    {
        Success,
        IoError,
        InvalidPath,
        UnknownError
    } ;
}
