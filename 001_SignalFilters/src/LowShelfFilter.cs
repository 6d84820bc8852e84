/*
 * Supplies the low shelving response for the shared shelving base through the catalog's
 * CreateAttenuation, fed with the base's shelving frequency, a fixed 1.0 and the gain in decibels.
 * Settings, persistence and rebuilding come from the base; this class adds identity, type name,
 * version and a factory for registration.
 */
using System;


/// <summary>
/// Low shelving filter.
/// </summary>
public class LowShelfFilter : ShelfFilterBase, IComplexResponse, IIdentified, IVersioned, IPersistable, ISerializable
{
    /// <summary>
    /// Initializes a new instance of the LowShelfFilter class.
    /// </summary>
    public LowShelfFilter()
    {
    }


    protected override IResponseCalculator CreateFilterFunction()
    {
        // Called from the base constructor, so it must not depend on state set in this class's
        // constructor.
        FilterCatalog protoFilterGen = new FilterCatalog();
        double gain = Gain.Decibels;
        return protoFilterGen.CreateAttenuation(ShelvingFrequency, 1.0, gain);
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
        return new LowShelfFilter();
    }


    private readonly Identity _id = new Identity();
    private static readonly Version _parentIdentifier = new Version(1, 0);
    private static readonly string _identifier = "BRASATRA.SignalProc.LowShelfFilter";
}
