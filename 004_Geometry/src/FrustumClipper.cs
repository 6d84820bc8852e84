/*
 * Finds where a ray enters and leaves the box held by a BoundingBox3D. FindFirstIntersection tries
 * the faces whose normal gives a positive qbyr value with the ray direction, and
 * FindSecondIntersection tries those giving a negative one. Each returns the first face, in
 * FaceNormals order, whose plane hit lies on the box. Build returns both hits only when the second
 * lies farther along the ray than the first, and otherwise returns an empty chain.
 */
using System.Collections.Generic;


/// <summary>Intersects rays with an axis aligned bounding box.</summary>
internal class FrustumClipper : IShapeBuilder
{
	/// <summary>Creates a new instance.</summary>
	/// <param name="boundingBox">The bounding box.</param>
	public FrustumClipper(BoundingBox3D boundingBox)
	{
		this.planeOffsets = new double[6];
		this.boundingBox = boundingBox;

		// Each offset is paired with the normal at the same index in FaceNormals, and the max
		// values are negated to go with the negated normals, so the two arrays must keep the same
		// order.
		this.planeOffsets[0] = boundingBox.MinX;
		this.planeOffsets[1] = -boundingBox.MaxX;
		this.planeOffsets[2] = boundingBox.MinY;
		this.planeOffsets[3] = -boundingBox.MaxY;
		this.planeOffsets[4] = boundingBox.MinZ;
		this.planeOffsets[5] = -boundingBox.MaxZ;
	}


	/// <summary>Intersects a ray with a bounding box.</summary>
	/// <param name="ray">The ray.</param>
	/// <returns>The points of intersection.</returns>
	public SegmentChain Build(Ray ray)
	{
		System.Collections.Generic.List<IntersectionHit> intersectionPoints = new System.Collections.Generic.List<IntersectionHit>();

		Optional<IntersectionHit> firstPoint = this.FindFirstIntersection(ray);

		// If there is no first point then there can be no second.
		if (firstPoint.mypk)
		{
			return new SegmentChain(intersectionPoints);
		}

		// The second hit is searched only after a first one exists. Both must exist and the second
		// distance must be strictly larger, so equal distances, as when both hits fall at one
		// point, give an empty chain.
		Optional<IntersectionHit> secondPoint = (Optional<IntersectionHit>)this.FindSecondIntersection(ray);

		// There is an intersection only if the second point lies beyond the first one and in
		// front of the ray origin.
		if (!(secondPoint.mypj && secondPoint.mypi.Distance > 0.0 && secondPoint.mypi.Distance - firstPoint.mypi.Distance > 0.0))
		{
			return new SegmentChain(intersectionPoints);
		}

		// On success the chain holds exactly two hits, entry first and exit second.
		intersectionPoints.Add(firstPoint.mypi);
		intersectionPoints.Add(secondPoint.mypi);
		return new SegmentChain(intersectionPoints);
	}


	/// <summary>Gets the first intersection point of a ray with the bounding box.</summary>
	/// <param name="ray">The ray.</param>
	/// <returns>The point of intersection.</returns>
	private Optional<IntersectionHit> FindFirstIntersection(Ray ray)
	{
		for (int i = 0; i < 6; i++)
		{
			// http://en.wikipedia.org/wiki/Line-plane_intersection#Algebraic_form
			double distance = 0d;

			// Faces whose qbyr value is below Tolerance are skipped, which also avoids divisors
			// near zero; values between -Tolerance and Tolerance are skipped by both searches.
			if (ray.Direction.qbyr(FaceNormals[i]) < Tolerance)
			{
				continue;
			}

			// A negative distance places the candidate on the opposite side of the origin from
			// Direction; the only comparison of distances is the one in Build.
			distance = (this.planeOffsets[i] - ray.Origin.qbyr(FaceNormals[i])) / ray.Direction.qbyr(FaceNormals[i]);
			Point3D candidateIntersectionPoint = ray.Origin + distance * ray.Direction;

			if (this.IsOnBox(candidateIntersectionPoint))
			{
				return (Optional<IntersectionHit>)new IntersectionHit(candidateIntersectionPoint, distance, false);
			}
		}

		return (Optional<IntersectionHit>)(IntersectionHit)null;
	}


	/// <summary>Gets the second intersection point of a ray with the bounding box.</summary>
	/// <param name="ray">The ray.</param>
	/// <returns>The point of intersection.</returns>
	private IntersectionHit FindSecondIntersection(Ray ray)
	{
		for (int i = 0; i < 6; i++)
		{
			// http://en.wikipedia.org/wiki/Line-plane_intersection#Algebraic_form
			double distance = 0d;

			if (ray.Direction.qbyr(FaceNormals[i]) > -Tolerance)
			{
				continue;
			}

			distance = (this.planeOffsets[i] - ray.Origin.qbyr(FaceNormals[i])) / ray.Direction.qbyr(FaceNormals[i]);
			Point3D candidateIntersectionPoint = ray.Origin + distance * ray.Direction;

			if (this.IsOnBox(candidateIntersectionPoint))
			{
				return new IntersectionHit(candidateIntersectionPoint, distance, true);
			}
		}

		return null;
	}


	/// <summary>Checks whether a point is on the bounding box, with the tolerance of <see cref="Tolerance"/>.</summary>
	/// <param name="point">The point.</param>
	/// <returns>True if the point is on the bounding box.</returns>
	private bool IsOnBox(Point3D point)
	{
		// The test is inclusive and widened by Tolerance on each side: for a box with X from 0 to
		// 1, X = 1.000005 passes and X = 1.00002 fails.
		return (point.quht >= this.boundingBox.MinX - Tolerance) && (point.quht <= this.boundingBox.MaxX + Tolerance)
			&& (point.quhu >= this.boundingBox.MinY - Tolerance) && (point.quhu <= this.boundingBox.MaxY + Tolerance)
			&& (point.quhv >= this.boundingBox.MinZ - Tolerance) && (point.quhv <= this.boundingBox.MaxZ + Tolerance);
	}


	private static readonly Point3D[] FaceNormals =
			{ new Point3D(1, 0, 0), new Point3D(-1, 0, 0), new Point3D(0, 1, 0), new Point3D(0, -1, 0), new Point3D(0, 0, 1), new Point3D(0, 0, -1) };
	private const double Tolerance = 1E-5;

	private readonly double[] planeOffsets;
	private readonly BoundingBox3D boundingBox;
}
