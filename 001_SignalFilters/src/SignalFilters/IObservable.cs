using System;
using ncc = System.Collections.Concurrent; using nc = System.Collections.Generic; using nl = System.Linq; using sc = System.ComponentModel;
using SignalCore;
using s4ut;
using Serialization;
namespace SignalFilters
{
    /// <summary>
    ///     Defines an optional inter-class event handler.
    /// </summary>
    public interface IObservable : SignalCore.IBase
    {
        /// <summary>
        ///     Defines the general event delegate, which is raised when the linear axis settings
        ///     were changed.
        /// </summary>
        event Action Updated;
    }
}
