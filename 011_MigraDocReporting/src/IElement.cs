/*
 * Base contract for report elements: each exposes a read-only ReportElement style.
 */
namespace MigraDocReporting
{
    public interface IElement
    {
        ReportElement Style { get; }


    }
}
