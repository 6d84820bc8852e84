/*
 * Turns a list of per-level counters into one heading number string.
 */
using System.Collections.Generic;

namespace MigraDocReporting
{
    public interface IHeadingNumberFormatter
    {
        string Format(IList<int> levels);
    }
}
