using ncc = System.Collections.Concurrent; using nc = System.Collections.Generic; using nl = System.Linq; using sc = System.ComponentModel;
using System.Threading; using System.Threading.Tasks;
using SignalCore;

namespace SignalFilters
{
    /// <summary>
    ///     Defines the factory to create a new linear axis instance.
    /// </summary>
    public interface IQueryBuilder
    {
        /// <summary>
        ///     Creates a new, itself aware based axis set.
        /// </summary>
        /// <returns>The created axis set.</returns>
        ISourceStore Build();
    }
}
