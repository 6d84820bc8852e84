/*
 * Declares building an IClipper from a three-dimensional bounding box.
 */
namespace Geometry
{
    public interface IClipperFactory
    {
        IClipper CreateClipper(BoundingBox3D bounds);
    }
}
