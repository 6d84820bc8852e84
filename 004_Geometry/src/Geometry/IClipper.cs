/*
 * Declares clipping a Ray into a HitList.
 */
namespace Geometry
{
    public interface IClipper
    {
        HitList Clip(Ray ray);
    }
}
