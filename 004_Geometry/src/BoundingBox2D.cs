/*
 * Computes the smallest and largest coordinate of a non-empty set of 2D points in one pass and
 * keeps them as read-only bounds.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>Stores the bounds of a set of points in 2D.</summary>
public class BoundingBox2D
{
	/// <summary>Creates a new instance.</summary>
	/// <param name="points">The points to wrap with the box.</param>
	public BoundingBox2D(System.Collections.Generic.IEnumerable<Point2D> points)
	{
		exin.vtib(points, "points");
		// The sequence is enumerated twice, once by Any and once by the loop, so it must yield the
		// same points both times.
		if (!points.Any())
		{
			throw new System.ArgumentException(
				"There must be at least one point to create a BoundingBox2D instance from.");
		}

		// Get bounds in each dimension.
		double x1 = double.MaxValue;
		double x2 = double.MinValue;
		double y1 = double.MaxValue;
		double y2 = double.MinValue;
		// Each bound starts at the opposite extreme so that the first point sets all four.
		// Example: (1, 5) and (3, 2) give X from 1 to 3 and Y from 2 to 5; a single point gives a
		// box of zero size.
		foreach (Point2D point in points)
		{
			x1 = Math.Min(x1, point.ppnl);
			x2 = Math.Max(x2, point.ppnl);
			y1 = Math.Min(y1, point.ppnm);
			y2 = Math.Max(y2, point.ppnm);
		}

		// Save the max and mins.
		this.minX = x1;
		this.maxX = x2;
		this.minY = y1;
		this.maxY = y2;
	}


	/// <summary>Gets the minimum X coordinate of the box.</summary>
	public double MinX
	{
		get
		{
			return this.minX;
		}
	}


	/// <summary>Gets the maximum X coordinate of the box.</summary>
	public double MaxX
	{
		get
		{
			return this.maxX;
		}
	}


	/// <summary>Gets the minimum Y coordinate of the box.</summary>
	public double MinY
	{
		get
		{
			return this.minY;
		}
	}


	/// <summary>Gets the maximum Y coordinate of the box.</summary>
	public double MaxY
	{
		get
		{
			return this.maxY;
		}
	}


	#region Class Data

	// Cached min and maxes.
	private readonly double minX;
	private readonly double maxX;
	private readonly double minY;
	private readonly double maxY;

	#endregion
}
