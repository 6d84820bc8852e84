/// <summary>Describes the intersection of a ray with a surface.</summary>
public class IntersectionHit
{
	/// <summary>Creates a new instance.</summary>
	/// <param name="point">The intersection point.</param>
	/// <param name="t">The distance along the ray.</param>
	/// <param name="isFarPoint">Whether the point is the first or second point along the ray.</param>
	public IntersectionHit(Point3D point, double t, bool isFarPoint)
	{
		this.point = point;
		// t is stored as Distance; FrustumClipper passes the ray parameter of the face hit, which
		// Build compares between entry and exit.
		this.distance = t;
		// FrustumClipper sets this to false for the entry hit and true for the exit hit.
		this.isFarPoint = isFarPoint;
	}


	/// <summary>Gets the point of intersection.</summary>
	public Point3D Point
	{
		get
		{
			return this.point;
		}
	}


	/// <summary>Gets the distance along the ray at which intersection occurs.</summary>
	public double Distance
	{
		get
		{
			return this.distance;
		}
	}


	/// <summary>Gets whether the point is the first or second intersection point.</summary>
	public bool IsFarPoint
	{
		get
		{
			return this.isFarPoint;
		}
	}


	#region Class Data

	/// <summary>
	/// All three fields are readonly and set only by the constructor, so a hit never changes after
	/// it is created.
	/// </summary>
	private readonly Point3D point;
	private readonly double distance;
	private readonly bool isFarPoint;

	#endregion
}
