/*
 * Declares building an IFrameAdapter from an origin and a direction vector.
 */
namespace Geometry
{
    public interface IFrameFactory
    {
        IFrameAdapter CreateFrame(Vector3 origin, Vector3 direction);
    }
}
