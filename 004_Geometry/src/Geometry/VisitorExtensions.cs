/*
 * Passes the target to ApplyRotation of a PivotRotation built from the offset and rotation, then
 * returns that same target.
 */
namespace Geometry
{
    public static class VisitorExtensions
    {
        public static PositionOrientation ApplyVisitor(this PositionOrientation target, Vector3 offset, Rotation rotation)
        {
            new PivotRotation(new Position(new Translation(offset)), rotation).ApplyRotation(target);
            return target;
        }
    }
}
