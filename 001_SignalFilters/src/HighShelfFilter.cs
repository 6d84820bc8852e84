/*
 * Supplies the high shelving response for the shared shelving base by building a gain-curve
 * calculator from the base's shelving frequency and gain in decibels. The base calls
 * CreateFilterFunction on every change, and this class adds only identity, type name, version and
 * registration.
 */
using System;


/// <summary>
/// High shelving filter.
/// </summary>
public class HighShelfFilter : ShelfFilterBase, IComplexResponse, IIdentified, IVersioned, IPersistable, ISerializable
{
    /// <summary>
    /// Initializes a new instance of the HighShelfFilter class.
    /// </summary>
    public HighShelfFilter()
    {
    }


    protected override IResponseCalculator CreateFilterFunction()
    {
        FilterCatalog protoFilterGen = new FilterCatalog();
        double gain = Gain.Decibels;
        // The second argument is passed as 1.0 on every rebuild; only frequency and gain vary.
        return protoFilterGen.CreateGainCurve(ShelvingFrequency, 1.0, gain);
    }


    public Identity Id {
        get {
            return _id;
        }
    }


    public string TypeName {
        get {
            return _identifier;
        }
    }


    public Version TypeInfo {
        get {
            return _parentIdentifier;
        }
    }


    internal static void RegisterType()
    {
        DataRegistry.Register(_identifier, _parentIdentifier, CreateNewInstance);
    }


    private static IIdentified CreateNewInstance()
    {
        return new HighShelfFilter();
    }


    private readonly Identity _id = new Identity();
    private static readonly string _identifier = "BRASATRA.SignalProc.HighShelfFilter";
    private static readonly Version _parentIdentifier = new Version(1, 0);
}
