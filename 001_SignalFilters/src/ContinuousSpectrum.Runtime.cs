/*
 * Provides a response of -1 at every frequency, which flips polarity with unit magnitude and a
 * half-cycle phase shift. Its persistence methods do nothing, so only the fixed name and version
 * 1.0 describe it.
 */
#region Using Directives

using System.Numerics;
using Serialization;
using SignalCore;
using SignalFilters;

#endregion

#region PolarityInverter

internal class PolarityInverter : IComplexResponse
{
    public Complex Response(double _w)
    {
        return new Complex(-1, 0);
    }

    readonly ObjectIdentity identity = new ObjectIdentity();

    public ObjectIdentity Id
    {
        get { return identity; }
    }

    public string TypeName
    {
        get { return "BRASATRA.SignalProc.ContinuousSpectra.PolarityInverter"; }
    }

    public TypeDescriptor Descriptor
    {
        get { return new TypeDescriptor(1, 0); }
    }

    public void Serialize(IStateStore _store, NodeKey _key, SaveContext _context)
    {}

    public void Deserialize(IStateStore _store, NodeKey _key, LoadContext _context)
    {}
}

#endregion
