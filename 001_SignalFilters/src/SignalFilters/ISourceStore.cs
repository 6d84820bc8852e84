using System;
using ncc = System.Collections.Concurrent; using nc = System.Collections.Generic; using nl = System.Linq; using sc = System.ComponentModel;
using SignalCore;
using Serialization;

namespace SignalFilters
{
    /// <summary>
    ///     Defines the settings of a linear axis.
    /// </summary>
    public interface ISourceStore : ISourceSet
    {
        /// <summary>
        ///     Gets the linear axis settings from a frequency axis perspective.
        /// </summary>
        /// <value>The linear axis settings from a frequency axis perspective.</value>
        SignalCore.Collection<IPrimarySource> Primary { get; }
        /// <summary>
        ///     Gets the linear axis settings from a phase axis perspective.
        /// </summary>
        /// <value>The linear axis settings from a phase axis perspective.</value>
        SignalCore.Collection<IMeasurable> Secondary { get; }
        /// <summary>
        ///     Gets the linear axis settings from a the domain axis perspective.
        /// </summary>
        /// <value>The linear axis settings from a the domain axis perspective.</value>
        SignalCore.Collection<ISecondarySource> Tertiary { get; }
        /// <summary>
        ///     Gets linearly scaled frequencies values, based on the supplied number of sample points and the
        ///     desired phase shifting factor.
        /// </summary>
        /// <value>Linearly scaled frequency values, based on the supplied number of sample points and the
        ///     desired phase shifting factor.</value>
        SignalCore.Cache<SignalCore.ObjectIdentity> Cache { get; set; }
        /// <summary>
        ///     Gets unscaled (neutralized) and linear frequencies, ranging from zero to the supplied maximum
        ///     frequency, based on the desired number of sample points.
        /// </summary>
        /// <value>unscaled (neutralized) and linear frequencies, ranging from zero to the supplied maximum
        ///     frequency, based on the desired number of sample points..</value>
        SignalCore.Buffer<SignalCore.ObjectIdentity> Buffer { get; }
    }
}
