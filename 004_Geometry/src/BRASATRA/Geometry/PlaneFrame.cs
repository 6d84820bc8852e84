/*
 * Maps between 3D points on a plane and 2D coordinates within it. A frame keeps the plane point
 * nearest the world origin, two unit in-plane axes and a 2D offset. The first axis comes from
 * projecting a reference direction onto the plane, the second from crossing the normal with the
 * first, and the offset places the anchor's projection at planar (0,0). ToPlanar projects onto the
 * axes and adds the offset; ToSpatial removes the offset and rebuilds the 3D point.
 */
using System;

namespace BRASATRA.Geometry
{
	public class PlaneFrame
	{
		private Point3D origin;
		private Translation2D offset;
		private Point3D axisU;
		private Point3D axisV;
		
		private static readonly Point3D UnitX = new Point3D(1.0, 0, 0);
		private static readonly Point3D UnitY = new Point3D(0.0, 1, 0);
		
		public PlaneFrame(Plane plane)
		{
			// Falls back to X when the normal lies along Y, because projecting Y onto that plane
			// would leave a zero vector.
			var reference = plane.Normal.IsParallel(UnitY, 1e-6) ? UnitX : UnitY;
			Initialize(plane, new Point3D(0, 0, 0), reference);
		}

		public PlaneFrame(Plane plane, Point3D anchor, Point3D reference)
		{
			Initialize(plane, anchor, reference);
		}

		public PlaneFrame(Plane plane, Point3D anchor, Point3D reference, Point3D hint)
		{
			var normal = plane.Normal;
			origin = plane.Normal * plane.DistanceFromOrigin;
			// Removes the normal's component from the reference, assuming the normal has unit
			// length; for example, normal (0,0,1) and reference (0,1,1) give (0,1,0).
			axisU = reference - normal * (normal * reference); // cannot be zero
			axisU = axisU.Normalized();
			axisV = normal.Cross(axisU); // nor can this
			axisV = axisV.Normalized();
			// Turns V toward the hint's side, which also flips Direction, because Direction is U ×
			// V.
			if (axisV * hint < 0) axisV *= -1.0;
			// The anchor is negated so that adding the offset in ToPlanar maps the anchor itself
			// to (0,0).
			var anchorPlanar = new Point2D(anchor * axisU, anchor * axisV);
			offset = new Translation2D(-anchorPlanar);
		}

		public Point3D Direction => axisU.Cross(axisV);

		public Point3D Origin => ToSpatial(Point2D.Zero());

		/// <summary>
		/// The normal's sign is chosen so the distance stays non-negative, with the origin on the
		/// normal's positive side.
		/// </summary>
		public Plane Plane => new Plane(Direction * (Origin.Dot(Direction) > 0.0 ? 1.0 : -1.0), Math.Abs(Origin.Dot(Direction)));
		
		public Point2D ToPlanar(Point3D point)
		{
			// The origin is not subtracted first because it lies along the normal, and its dot
			// product with both axes is zero.
			var planar = new Point2D(point * axisU, point * axisV);
			offset.Add(ref planar);
			return planar;
		}

		public Point3D ToSpatial(Point2D point)
		{
			var local = offset.Backward(point);
			return axisU * local[0] + axisV * local[1] + origin;
		}


		private void Initialize(Plane plane, Point3D anchor, Point3D reference)
		{
			var normal = plane.Normal;
			origin = plane.Normal * plane.DistanceFromOrigin;
			axisU = reference - normal * (normal * reference); // cannot be zero
			axisU = axisU.Normalized();
			axisV = normal.Cross(axisU); // nor can this
			axisV = axisV.Normalized();
			var anchorPlanar = new Point2D(anchor * axisU, anchor * axisV);
			offset = new Translation2D(-anchorPlanar);
		}
	}
}
