/*
 * Read-only sequence of frequencies with indexed access, a channel layout, and a compatibility
 * check against another axis.
 */
using System.Collections.Generic;

public interface IFrequencyAxis : IReadOnlyCollection<double>, IEnumerable<double>, System.Collections.IEnumerable, IIdentified, IVersioned, IPersistable, ISerializable
    {
		double this[int i] { get; }

        ChannelLayout Layout { get; }

		bool IsCompatibleWith(IFrequencyAxis other);
	}
