/*
 * Models an infinite line as a base point plus a unit direction and answers projection, distance
 * and plane-intersection queries; ClosestPoints builds a plane through this line and passes it to
 * the other line's IntersectPlane.
 */
using System;

public class Line {

	private readonly Point3D _base;
	private readonly Point3D _direction;

	public Line(Point3D @base, Point3D endPoint) {
		this._base = @base;
		// Unit length, and it points from endPoint toward the base.
		this._direction = (@base - endPoint).Normalize();
	}

	public Point3D Direction {
		get { return _direction; }
	}

	public Point3D Project(Point3D point) {
		// Example: base (0,0,0), direction (1,0,0), point (3,4,0): the dot product gives 3, which
		// is scaled along the direction and shifted by base to give (3,0,0).
		return (((point - _base) * Direction) * Direction) + _base;
	}

	public IOptional<LineSegment2> ClosestPoints(Line line) {
		var cross = Direction.Cross(line.Direction);
		// For unit directions this is the squared sine of the angle between the lines, so parallel
		// lines return an empty optional.
		if (cross.LengthSquared < 1e-16) {
			return default(Optional<LineSegment2>);
		}
		var adjustedDirection = cross.Normalize();
		var planeA = new Plane(this._base, this.Direction, adjustedDirection);
		var pointA = line.IntersectPlane(planeA).Value;
		var pointB = (line._base * adjustedDirection - this._base * adjustedDirection) * adjustedDirection;

		return new Optional<LineSegment2>(new LineSegment2(pointA - pointB, pointA));
	}

	public Point3D? IntersectPlane(Plane plane) {
		var distanceCheck = plane.DistanceFromOrigin * this.Direction;
		// A near-zero dot product means the line runs parallel to the plane and never meets it.
		if (Math.Abs(distanceCheck) < 1e-8) {
			return null;
		}
		var distanceFromBase = plane.SignedDistance(this._base);
		return this._base - this.Direction * (distanceFromBase / distanceCheck);
	}

	public double SignedDistance(Point3D vector) {
		return (vector - Project(vector)).Length;
	}

	public double Distance(Point3D vector) {
		return (vector - Project(vector)).Length;
	}

	public override string ToString() {
		return $"Line - Base: {_base} Direction: {_direction}";
	}

}
