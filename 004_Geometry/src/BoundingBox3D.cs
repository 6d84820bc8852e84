/*
 * Computes the per-axis minimum and maximum of a non-empty set of 3D points in one pass and
 * exposes them both as six values and as two corner points.
 */
using System;
using System.Linq;

/// <summary>Stores the bounds of a set of points in 3D.</summary>
public class BoundingBox3D
{
	/// <summary>Creates a new instance of this object from a set of points.</summary>
	/// <param name="points">The points used to calculate the bounds.</param>
	public BoundingBox3D(System.Collections.Generic.IEnumerable<Point3D> points)
	{
		exin.vtib(points, "points");
		// Empty input throws ArgumentException; the loop below enumerates the sequence again, so
		// it must give the same points on each pass.
		if (!points.Any())
		{
			throw new System.ArgumentException(
				"There must be at least one point to create a BoundingBox3D instance from.");
		}

		// Get bounds in each dimension.
		double x1 = double.MaxValue;
		double x2 = double.MinValue;
		double y1 = double.MaxValue;
		double y2 = double.MinValue;
		double z1 = double.MaxValue;
		double z2 = double.MinValue;
		// quht, quhu and quhv feed the X, Y and Z bounds. Example: (0, 2, 5) and (4, -1, 3) give
		// Min (0, -1, 3) and Max (4, 2, 5). A NaN coordinate makes that bound NaN, since Math.Min
		// and Math.Max return NaN for it.
		foreach (Point3D point in points)
		{
			x1 = Math.Min(x1, point.quht);
			x2 = Math.Max(x2, point.quht);
			y1 = Math.Min(y1, point.quhu);
			y2 = Math.Max(y2, point.quhu);
			z1 = Math.Min(z1, point.quhv);
			z2 = Math.Max(z2, point.quhv);
		}

		// Save the max and mins.
		this.minX = x1;
		this.maxX = x2;
		this.minY = y1;
		this.maxY = y2;
		this.minZ = z1;
		this.maxZ = z2;
		// Max and Min are built from the same values as the six properties, so they always agree;
		// SeparatingAxisTest takes the box corners from these two points.
		this.max = new Point3D(x2, y2, z2);
		this.min = new Point3D(x1, y1, z1);
	}


	/// <summary>Gets the minimum X value of the bounds.</summary>
	public double MinX
	{
		get
		{
			return this.minX;
		}
	}


	/// <summary>Gets the maximum X value of the bounds.</summary>
	public double MaxX
	{
		get
		{
			return this.maxX;
		}
	}


	/// <summary>Gets the minimum Y value of the bounds.</summary>
	public double MinY
	{
		get
		{
			return this.minY;
		}
	}


	/// <summary>Gets the maximum Y value of the bounds.</summary>
	public double MaxY
	{
		get
		{
			return this.maxY;
		}
	}


	/// <summary>Gets the minimum Z value of the bounds.</summary>
	public double MinZ
	{
		get
		{
			return this.minZ;
		}
	}


	/// <summary>Gets the maximum Z value of the bounds.</summary>
	public double MaxZ
	{
		get
		{
			return this.maxZ;
		}
	}


	/// <summary>Gets the minimum point of the bounds.</summary>
	public Point3D Min
	{
		get
		{
			return this.min;
		}
	}


	/// <summary>Gets the maximum point of the bounds.</summary>
	public Point3D Max
	{
		get
		{
			return this.max;
		}
	}


	#region Class Data

	// Cached min and maxes.
	private readonly double minX;
	private readonly double maxX;
	private readonly double minY;
	private readonly double maxY;
	private readonly double minZ;
	private readonly double maxZ;
	private readonly Point3D max;
	private readonly Point3D min;

	#endregion
}
