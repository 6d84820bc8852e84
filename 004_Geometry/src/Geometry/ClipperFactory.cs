namespace Geometry
{
    /// <summary>
    /// Creates the ray clipper of an axis-aligned box.
    /// </summary>
    public class ClipperFactory : IClipperFactory
    {
        public IClipper CreateClipper(BoundingBox3D bounds)
        {
            return new RayBoxIntersector(bounds);
        }
    }
}
