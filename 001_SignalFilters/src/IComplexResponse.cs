/*
 * Gives the complex response at a single frequency, along with identity, version and persistence.
 */
using System.Numerics;

public interface IComplexResponse : IIdentified, IVersioned, IPersistable, ISerializable
	{
		Complex Response(double frequency);
	}
