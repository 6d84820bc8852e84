/*
 * Fits a plane to a set of points and returns a PlaneFrame with two in-plane axes and its origin
 * at zero. A normal is first estimated from a closed-loop cross-product sum, with fixed fallbacks
 * for zero or two points. The fit then averages the points' signed distances from the origin plane
 * with that normal, flips the normal if that mean is negative, takes the x axis as world Z crossed
 * with the normal and the y axis as the normal crossed with x.
 */
using System.Collections.Generic;
using System.Linq;

[System.ComponentModel.Composition.Export]
public class LineFitter : IHullFactory {
	public PlaneFrame CreateHull(IEnumerable<Point3D> vectorsIn) {
		return FromPointsAndEstimate(GetEstimateNormalFrom(vectorsIn.ToArray()), vectorsIn);
	}

	private PlaneFrame FromPointsAndEstimate(Point3D estimate, IEnumerable<Point3D> vectorsIn) {

		var plane = new Plane(estimate, 0.0);
		Plane newPlane = BestFitPlaneFromVectors(plane, vectorsIn);
		Point3D xAxis = XAxisFromPlane(newPlane);
		Point3D yAxis = YAxisFromPlane(xAxis, newPlane);
		// If the fitted normal points opposite to the estimate, y is negated.
		if (IsFlipped(plane, newPlane)) {
			yAxis = -yAxis;
		}
		return new PlaneFrame(newPlane, Point3D.Zero(), xAxis, yAxis);
	}

	private Plane BestFitPlaneFromVectors(Plane plane, IEnumerable<Point3D> vectorsIn) {
		// Example: points at z=2 and z=4 with estimate normal (0,0,1) give a mean offset of 3.
		double distance = vectorsIn.Sum(vector => plane.SignedDistance(vector)) / vectorsIn.Count();
		Point3D normal = plane.DistanceFromOrigin;
		if (distance < 0.0) {
			distance = -distance;
			normal = -normal;
		}
		return new Plane(normal, distance);
	}

	private Point3D XAxisFromPlane(Plane plane) {
		var axis = new Point3D(0.0, 0.0, 1.0);
		// Crossing with world Z keeps the x axis perpendicular to the normal, so it lies in the
		// plane.
		axis = axis.Cross(plane.DistanceFromOrigin);
		if (axis.LengthSquared == 0) {
			// A normal along world Z gives no cross product; world X then lies in the plane.
			axis = new Point3D(1.0, 0.0, 0.0);
		}
		return axis.Normalize();
	}

	private Point3D YAxisFromPlane(Point3D xAxis, Plane plane) {
		return plane.DistanceFromOrigin.Cross(xAxis);
	}

	private bool IsFlipped(Plane original, Plane fitted) {
		return original.DistanceFromOrigin.Dot(fitted.DistanceFromOrigin) < 0.0;
	}

	private Point3D[] DropLast(IEnumerable<Point3D> points) {
		return points.Take(points.Count() - 1).ToArray();
	}

	private Point3D CrossProduct(Point3D[] points) {
		var sum = Point3D.Zero();
		for (int i = 0; i < points.Length - 1; i++) {
			sum += points[i].Cross(points[i + 1]);
		}
		// This term closes the loop from the last point back to the first. For points ordered
		// around a polygon, the sum is twice its vector area, which is normal to the polygon.
		sum += points[points.Length - 1].Cross(points.First());
		return sum;
	}

	private Point3D GetEstimateNormalFrom(Point3D[] vectorsIn) {
		if (!vectorsIn.Any()) {
			return new Point3D(0.0, 0.0, 1.0);
		}
		if (vectorsIn.Length == 2) {
			// These two axes are perpendicular to each other, so the difference cannot be parallel
			// to both; keeping the longer cross product gives a usable normal.
			var right = new Point3D(0.0, 1.0, -1.0);
			var left = new Point3D(0.0, 1.0, 1.0);
			var diff = vectorsIn[0] - vectorsIn[1];
			var crossRight = diff.Cross(right);
			var crossLeft = diff.Cross(left);
			return crossRight.LengthSquared > crossLeft.LengthSquared
				? crossRight.Normalize()
				: crossLeft.Normalize();
		}

		var estimate = CrossProduct(vectorsIn);
		// A zero sum, such as from collinear points, drops the last point and retries. This ends
		// in the two-point or empty case, because one point crosses itself to zero.
		return estimate.LengthSquared > 0 ? estimate : GetEstimateNormalFrom(DropLast(vectorsIn));
	}
}
