/*
 * Declares forward and reverse vector mapping with an Updated event.
 */
namespace Geometry
{
    public interface IVectorMapper
    {
        Vector3 Reverse(Vector3 vector);

        Vector3 Forward(Vector3 vector);

        event System.Action Updated;
    }
}
