/*
 * Provides a response of -1 at every frequency, which flips polarity with unit magnitude and a
 * half-cycle phase shift. Its persistence methods do nothing, so only the fixed name and version
 * 1.0 describe it.
 */
#region Using Directives

using System.Numerics;

#endregion

#region PolarityInverter

internal class PolarityInverter : IComplexResponse, IIdentified, IVersioned, IPersistable, ISerializable
{
    public Complex Response(double _w)
    {
        return new Complex(-1, 0);
    }

    readonly Identity identity = new Identity();

    public Identity Identity
    {
        get { return identity; }
    }

    public string Name
    {
        get { return "BRASATRA.SignalProc.ContinuousSpectra.PolarityInverter"; }
    }

    public Version Dimension
    {
        get { return new Version(1, 0); }
    }

    public void Apply(DataStore _store, Key _key, WriteContext _context)
    {}

    public void Process(DataStore _store, Key _key, ReadContext _context)
    {}
}

#endregion
