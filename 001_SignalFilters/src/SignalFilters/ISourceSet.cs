using System;
using ncc = System.Collections.Concurrent; using nc = System.Collections.Generic; using nl = System.Linq; using sc = System.ComponentModel;
using SignalCore;
using s4ut;
using Serialization;

namespace SignalFilters
{
    /// <summary>
    ///     Defines the interaction with linear axis settings.
    /// </summary>
    public interface ISourceSet
    {
        /// <summary>
        ///     Gets the linear axis settings from a frequency axis perspective.
        /// </summary>
        /// <value>The linear axis settings from a frequency axis perspective.</value>
        SignalCore.PrimaryCollection<IMagnitudeReading> Primary { get; }
        /// <summary>
        ///     Gets the linear axis settings from a time axis perspective.
        /// </summary>
        /// <value>The linear axis settings from a time axis perspective.</value>
        SignalCore.PrimaryCollection<IValueReading> Secondary { get; }
        /// <summary>
        ///     Gets the linear axis settings from a domain axis perspective.
        /// </summary>
        /// <value>The linear axis settings from a domain axis perspective.</value>
        SignalCore.PrimaryCollection<ILevelReading> Tertiary { get; }
        /// <summary>
        ///     Gets the linear axis settings from a self perspective.
        /// </summary>
        /// <value>The linear axis settings from a self perspective.</value>
        SignalCore.PrimaryCollection<IObservable> Quaternary { get; }
        /// <summary>
        ///     Gets linearly scaled frequencies values, based on the supplied number of sample points and the
        ///     desired phase shifting factor.
        /// </summary>
        /// <value>Linearly scaled frequency values, based on the supplied number of sample points and the
        ///     desired phase shifting factor.</value>
        SignalCore.Cache<SignalCore.ObjectIdentity> Cache { get; }
        /// <summary>
        ///     Gets unscaled (neutralized) and linear frequencies, ranging from zero to the supplied maximum
        ///     frequency, based on the desired number of sample points.
        /// </summary>
        /// <value>unscaled (neutralized) and linear frequencies, ranging from zero to the supplied maximum
        ///     frequency, based on the desired number of sample points..</value>
        SignalCore.SecondaryBuffer<SignalCore.ObjectIdentity> Buffer { get; }
    }
}
