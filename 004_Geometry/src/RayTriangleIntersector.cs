/// <summary>
/// Intersects a ray with a triangle's first three points using the Möller–Trumbore test. It returns
/// null when the determinant is within ±1e-7 (ray nearly parallel to the triangle) or when the
/// barycentric u, v fall outside the triangle. It also returns null unless the distance t along the
/// direction exceeds 1e-7, which rejects hits behind or at the origin. Otherwise it returns origin
/// + t·direction.
/// </summary>
[System.ComponentModel.Composition.Export]
public sealed class RayTriangleIntersector : IIntersector {
	private const double ASlim = 1.0E-7;

	public Point3D? Intersect(Ray ray, Triangle triangle) {
		return Intersection(triangle.Points[0], triangle.Points[1], triangle.Points[2], ray.Direction,
			ray.Origin);
	}

	public Point3D? Intersect(Point3D origin, Point3D direction, IPointList triangle) {
		return Intersection(triangle.Points[0], triangle.Points[1], triangle.Points[2], direction, origin);
	}

	private static Point3D? Intersection(Point3D p1, Point3D p2, Point3D p3, Point3D direction, Point3D origin) {
		var edge1 = p2 - p1;
		var edge2 = p3 - p1;
		var pvec = direction.Cross(edge2);
		var det = edge1.Dot(pvec);
		if (det > -ASlim && det < ASlim) {
			return null;
		}
		var invDet = 1.0 / det;
		var tvec = origin - p1;
		var u = invDet * tvec.Dot(pvec);
		if (u < 0.0 || u > 1.0) {
			return null;
		}
		var qvec = tvec.Cross(edge1);
		var v = invDet * direction.Dot(qvec);
		if (v < 0.0 || u + v > 1.0) {
			return null;
		}
		var t = invDet * edge2.Dot(qvec);
		if (t > ASlim) {
			return origin + t * direction;
		}
		return null;
	}
}
