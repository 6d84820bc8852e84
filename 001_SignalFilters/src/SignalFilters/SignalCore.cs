/*
 * The core names this part is written against (namespace SignalCore), pointed at 007_Core.
 */
namespace SignalCore
{
    /// <summary>The unique id of a persistable object: a <see cref="Core.UniqueId"/>.</summary>
    public class ObjectIdentity : Core.UniqueId
    {
    }

    /// <summary>An item of the parameter and track model, known by its id.</summary>
    public interface IBase
    {
        ObjectIdentity State { get; }
    }

    /// <summary>A read-only view of a collection of the track model.</summary>
    public interface PrimaryCollection<out T> : System.Collections.Generic.IReadOnlyCollection<T>
    {
    }

    /// <summary>A collection of the track model: a <see cref="Core.ObservableSet{T}"/>.</summary>
    public class Collection<T> : Core.ObservableSet<T>, PrimaryCollection<T>
    {
    }

    /// <summary>The selected ids of a group.</summary>
    public class Cache<T> : Core.ObservableSet<T>
    {
    }

    /// <summary>A read-only view of the ids of the items that changed, in order.</summary>
    public interface SecondaryBuffer<out T> : System.Collections.Generic.IReadOnlyCollection<T>
    {
    }

    /// <summary>The ids of the items that changed, in order.</summary>
    public class Buffer<T> : System.Collections.Generic.List<T>, SecondaryBuffer<T>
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
