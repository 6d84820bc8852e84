/*
 * Declares a persistable forward and backward vector mapping with a Modified event.
 */
namespace Geometry
{
    public interface IVectorTransform
        : IPersistable, ISaveable, IBinaryPersistable, IDescribable
    {
        Vector3 MapForward(Vector3 vector);

        Vector3 MapBackward(Vector3 vector);

        event System.Action Modified;
    }
}
