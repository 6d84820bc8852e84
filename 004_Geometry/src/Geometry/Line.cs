#region Using

using System;
using Core;

#endregion

namespace Geometry
{
	/// <summary>
	/// Provides a representation of an infinite line.
	/// </summary>
	public class Line
	{
		#region Fields

		/// <summary>
		/// The base point of the line.
		/// </summary>
		private readonly Vector3 basePoint;

		/// <summary>
		/// The normalized direction of the line.
		/// </summary>
		private readonly Vector3 direction;

		#endregion

		#region Constructor

		/// <summary>
		/// Creates a new line through two points.
		/// </summary>
		/// <param name="first">Is the base point of the line.</param>
		/// <param name="second">Is another point on the line.</param>
		public Line(Vector3 first, Vector3 second)
		{
			// Any two distinct points work; equal points give a zero difference that cannot be
			// normalized.
			this.basePoint = first;
			// The direction runs from second to first, not first to second.
			this.direction = (first - second).Normalized();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the normalized direction of the line.
		/// </summary>
		public Vector3 Direction { get { return this.direction; } }

		#endregion

		#region Methods

		/// <summary>
		/// Projects a point onto the line.
		/// </summary>
		/// <param name="point">The point.</param>
		/// <returns>The projected point.</returns>
		public Vector3 Project(Vector3 point)
		{
			// The dot product gives the signed length along the direction; scaling the unit
			// direction by it and adding the base gives the foot of the perpendicular.
			return (point - this.basePoint) * this.Direction * this.Direction + this.basePoint;
		}

		/// <summary>
		/// Gets the shortest segment connecting this line with another line.
		/// </summary>
		/// <param name="other">The other line.</param>
		/// <returns>The connecting segment, or nothing if the lines are
		/// parallel.</returns>
		public Optional<LineSegment> IntersectLine(Line other)
		{
			Vector3 cross = this.Direction.Cross(other.Direction);

			// A near-zero cross product means the lines are parallel and no single shortest
			// segment exists.
			if (cross.SqrMagnitude < 1e-16)
				return default(Optional<LineSegment>);

			Vector3 normal = cross.Normalized();
			Plane plane = new Plane(this.basePoint, this.Direction, normal);
			// The plane holds this line and the common normal, so the other line always crosses it
			// when the lines are not parallel and Value cannot be null here.
			Vector3 pointOnOther = other.IntersectPlane(plane).Value;
			// Offset is the gap between the two lines along the common normal, so subtracting it
			// moves the point onto this line.
			Vector3 offset = (other.basePoint * normal - this.basePoint * normal) * normal;

			return new Optional<LineSegment>(new LineSegment(pointOnOther - offset, pointOnOther));
		}

		/// <summary>
		/// Gets the intersection of the line with a plane.
		/// </summary>
		/// <param name="plane">The plane.</param>
		/// <returns>The intersection point, or null if the line is parallel
		/// to the plane.</returns>
		public Vector3? IntersectPlane(Plane plane)
		{
			double denominator = plane.Normal * this.Direction;

			// A direction nearly parallel to the plane would make the division below blow up.
			if (Math.Abs(denominator) < 1e-08)
				return null;

			double distance = plane.SignedDistance(this.basePoint);

			// The step along the direction is the signed distance divided by how fast the line
			// moves toward the plane.
			return this.basePoint - this.Direction * (distance / denominator);
		}

		/// <summary>
		/// Gets the signed distance between a point and the line.
		/// </summary>
		/// <param name="point">The point.</param>
		/// <returns>The signed distance.</returns>
		public double SignedDistanceTo(Vector3 point)
		{
			return (point - this.Project(point)).Magnitude;
		}

		/// <summary>
		/// Gets the distance between a point and the line.
		/// </summary>
		/// <param name="point">The point.</param>
		/// <returns>The distance.</returns>
		public double DistanceTo(Vector3 point)
		{
			return (point - this.Project(point)).Magnitude;
		}

		/// <summary>
		/// String representation.
		/// </summary>
		/// <returns>String representation.</returns>
		public override string ToString()
		{
			return String.Format("Line - Base: {0} Direction: {1}",
				this.basePoint, this.Direction);
		}

		#endregion
	}
}
