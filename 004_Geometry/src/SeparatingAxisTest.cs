/*
 * Decides whether a BoundingBox3D and a Triangle overlap by checking candidate axes one at a time.
 * For each axis from GetPolypointNormals, ProjectPolypointOntoAxes projects the points of
 * triangle.Normal and the eight box corners, and Interval.Overlaps compares the two spans. The
 * first pair that does not overlap ends the test with false, and true is returned only after every
 * axis passes.
 */
using System;
using System.Collections.Generic;


/// <summary>Tests a bounding box and a triangle for overlap.</summary>
internal class SeparatingAxisTest
{
	/// <summary>Finds whether a bounding box and a triangle overlap.</summary>
	/// <param name="box">The bounding box.</param>
	/// <param name="triangle">The triangle.</param>
	/// <returns>True if the shapes overlap.</returns>
	public bool Overlaps(BoundingBox3D box, Triangle triangle)
	{
		// The idea is to use SAT: the shapes overlap unless the spans of their projections onto one of the
		// candidate axes do not overlap.

		foreach (Point3D correctNormal in GetPolypointNormals(triangle))
		{
			Point3D axes = correctNormal;

			// Both sets are projected again for every axis; the corners come from an iterator and
			// are regenerated each time.
			Interval projectionOntoAxes1 = ProjectPolypointOntoAxes(triangle.Normal, axes);
			Interval projectionOntoAxes2 = ProjectPolypointOntoAxes(GetVerticesOfExtremities(box), axes);

			if (!projectionOntoAxes1.Overlaps(projectionOntoAxes2))
			{
				return false;
			}
		}

		return true;
	}


	/// <summary>Gets the candidate separating axes: the axes of the box, the normal of the triangle and the
	/// products of the edges of the triangle with the axes of the box.</summary>
	/// <param name="triangle">The triangle.</param>
	/// <returns>The candidate axes.</returns>
	private static IEnumerable<Point3D> GetPolypointNormals(Triangle triangle)
	{
		foreach (Point3D axeNormal in StandardAxes)
		{
			yield return axeNormal;
		}

		yield return triangle.Normal;

		// Thirteen candidates in all: the three standard axes, the triangle's Normal, and one for
		// each pair of edge and standard axis (3 × 3). (i + 1) % 3 wraps the last edge back to
		// vertex 0.
		for (int i = 0; i < 3; i++)
		{
			Point3D edgeNormal = triangle.Normal[i] - triangle.Normal[(i + 1) % 3];
			
			foreach (Point3D axeNormal in StandardAxes)
			{
				yield return new Point3D(edgeNormal.quhu * axeNormal.quhv - edgeNormal.quhv * axeNormal.quhu, edgeNormal.quhv * axeNormal.quht - edgeNormal.quht * axeNormal.quhv, edgeNormal.quht * axeNormal.quhu - edgeNormal.quhu * axeNormal.quht);
			}
		}
	}


	/// <summary>Gets the corners of a bounding box.</summary>
	/// <param name="box">The bounding box.</param>
	/// <returns>The eight corners of the box.</returns>
	private IEnumerable<Point3D> GetVerticesOfExtremities(BoundingBox3D box)
	{
		// Choosing each component independently from Max (index 0) or Min (index 1) gives 2 × 2 ×
		// 2 = 8 corners, starting with Max and ending with Min.
		Point3D[] extremities = new Point3D[] { box.Max, box.Min };
		for (int x = 0; x < 2; x++)
		{
			for (int y = 0; y < 2; y++)
			{
				for (int z = 0; z < 2; z++)
				{
					yield return new Point3D(extremities[x].quht, extremities[y].quhu, extremities[z].quhv);
				}
			}
		}
	}


	/// <summary>Projects a set of points onto an axes.</summary>
	/// <param name="points">The points.</param>
	/// <param name="axes">The axes to project onto.</param>
	/// <returns>The span of the projection.</returns>
	private Interval ProjectPolypointOntoAxes(IEnumerable<Point3D> points, Point3D axes)
	{
		// With no points the span stays at MaxValue to MinValue, an inverted interval that
		// Overlaps reports as overlapping no finite span.
		double min = double.MaxValue;
		double max = double.MinValue;
		foreach (Point3D point in points)
		{
			double projectedPoint = point.qbyr(axes);
			min = Math.Min(projectedPoint, min);
			max = Math.Max(projectedPoint, max);
		}

		return new Interval(min, max);
	}


	private static readonly Point3D[] StandardAxes =
			{ new Point3D(1d, 0d, 0d), new Point3D(0d, 1d, 0d), new Point3D(0d, 0d, 1d) };


	/// <summary>Represents the projected span onto an axes.</summary>
	private class Interval
	{
		/// <summary>Creates a new instance.</summary>
		/// <param name="min">The min of the span.</param>
		/// <param name="max">The max of the span.</param>
		public Interval(double min, double max)
		{
			this.min = min;
			this.max = max;
		}


		/// <summary>Determines whether the two spans overlap.</summary>
		/// <param name="other">The other span.</param>
		/// <returns>True if the spans overlap.</returns>
		public bool Overlaps(Interval other)
		{
			// Touching spans count as overlapping: [0, 1] and [1, 2] give 1 < 1 false and 0 > 2
			// false, so the result is true.
			return !(this.max < other.min || this.min > other.max);
		}


		// Min and max.
		private readonly double min;
		private readonly double max;
	}
}
