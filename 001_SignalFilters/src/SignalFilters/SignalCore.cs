/*
 * The core names this part is written against (namespace SignalCore), pointed at 007_Core.
 */
namespace SignalCore
{
    /// <summary>The unique id of a persistable object: a <see cref="Core.UniqueId"/>.</summary>
    public class ObjectIdentity : Core.UniqueId
    {
    }

    /// <summary>Marker of the parameter and track model.</summary>
    public interface IBase
    {
    }

    /// <summary>A bounded real parameter: a <see cref="Core.BoundedDouble"/>.</summary>
    public class Signal : Core.BoundedDouble
    {
        public Signal(double lowerBound, double upperBound, double initialValue) : base(lowerBound, upperBound, initialValue)
        {
        }
    }

    /// <summary>A bounded integer parameter: a <see cref="Core.BoundedInt"/>.</summary>
    public class Gate : Core.BoundedInt
    {
        public Gate(int lowerBound, int upperBound, int initialValue) : base(lowerBound, upperBound, initialValue)
        {
        }
    }
}
