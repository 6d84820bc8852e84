/*
 * A mutable axis-aligned rectangle stored as its lower-left and upper-right corners. It supports
 * point and rectangle containment tests and can grow to include points or other rectangles. Every
 * change to a corner goes through a setter or SetCorners, which compare the coordinates first and
 * raise Moved only when something really differs, so expanding to a point already inside raises
 * nothing. The constructors take the corners as given, and LoadFrom writes the fields directly, so
 * neither of them raises Moved.
 */
using System;
using System.Linq;
using S4.Core;
using S4.LoadSave;
using S4.Utils;

namespace BRASATRA.Geometry
{
	public class Rectangle : IRectangle, IGeometryObject
	{
		private event Action moved; // for signaling that the value has changed
		private Point2D lowerLeft;
		private Point2D upperRight;
		private readonly Identity id = new Identity();

		/// <summary>
		/// Used only by Create, so the registry can build an empty rectangle for LoadFrom to fill.
		/// </summary>
		private Rectangle()
		{ }
		
		public Rectangle(IRectangle other)
		{
			lowerLeft = other.StartPoint;
			upperRight = other.EndPoint;
		}

		public Rectangle(Point2D lowerLeft, Point2D upperRight)
		{
			this.lowerLeft = lowerLeft;
			this.upperRight = upperRight;
		}

		public Rectangle(System.Collections.Generic.IEnumerable<Point2D> points)
		{
			// The enumeration must hold at least one point, or First throws. It is enumerated more
			// than once. For example, (2,3), (0,5), (4,1) grow from (2,3)-(2,3) to (0,3)-(2,5) and
			// then to (0,1)-(4,5).
			lowerLeft = points.First();
			upperRight = points.First();
			foreach (var i in points.Skip(1))
			{
				ExpandToPoint(i);
			}
		}

		public Point2D StartPoint
		{
			get => lowerLeft;
			set
			{
				// Comparing coordinates means setting an equal point raises no Moved event.
				if (lowerLeft.X != value.X || lowerLeft.Y != value.Y)
				{
					lowerLeft = value;
					ChangeNotifier.Raise(moved);
				}
			}
		}

		public Point2D EndPoint
		{
			get => upperRight;
			set
			{
				if (upperRight.X != value.X || upperRight.Y != value.Y)
				{
					upperRight = value;
					ChangeNotifier.Raise(moved);
				}
			}
		}

		public event Action Moved
		{
			add => moved += value;
			remove => moved -= value;
		}

		public bool Contains(Point2D point) // Returns true if the given point is within the lower left and upper right bounds of this rectangle
		{
			// Edges count as inside, so a point exactly on the border returns true.
			return point.X >= lowerLeft.X && point.X <= upperRight.X && point.Y >= lowerLeft.Y && point.Y <= upperRight.Y;
		}

		public bool ContainsRectangle(IRectangle other) // Returns true if the given rectangle is a subset of this rectangle
		{
			// Inclusive on all sides, so a rectangle contains an identical one.
			return lowerLeft.X <= other.StartPoint.X && lowerLeft.Y <= other.StartPoint.Y && upperRight.X >= other.EndPoint.X && upperRight.Y >= other.EndPoint.Y;
		}

		#region IGeometryObject

		public Identity Id => id;

		public string TypeName =>
			"S4.Geometry.Rectangle";

		public TypeDescriptor TypeDescriptor => RectangleNames.Descriptor;

		public void LoadFrom(IPropertyStore store, KeyPrefix prefix, ReadOptions options)
		{
			// The values are read straight into the fields by reference, so Moved is not raised on
			// load.
			PersistenceWriter.ReadValue(store, prefix + RectangleNames.LowerLeftKey, ref lowerLeft);
			PersistenceWriter.ReadValue(store, prefix + RectangleNames.UpperRightKey, ref upperRight);
		}

		public void SaveTo(IPropertyStore store, KeyPrefix prefix, WriteOptions options)
		{
			PersistenceWriter.WriteValue(store, prefix + RectangleNames.LowerLeftKey, lowerLeft);
			PersistenceWriter.WriteValue(store, prefix + RectangleNames.UpperRightKey, upperRight);
		}

		#endregion

		#region other stuff

		// Returns the width in X
		public double Width => upperRight.X - lowerLeft.X;

		// Returns the width in Y
		public double Height => upperRight.Y - lowerLeft.Y;

		#endregion


		// Changes the lower left and upper right points to the supplied arguments
		public void SetCorners(Point2D newLowerLeft, Point2D newUpperRight)
		{
			// Both corners are replaced together, and Moved is raised once even when both change.
			if (lowerLeft.X != newLowerLeft.X || lowerLeft.Y != newLowerLeft.Y || upperRight.X != newUpperRight.X || upperRight.Y != newUpperRight.Y)
			{
				lowerLeft = newLowerLeft;
				upperRight = newUpperRight;
				ChangeNotifier.Raise(moved);
			}
		}

		// Changes the lower left and upper right points to the supplied arguments
		public void SetFromValue(RectangleValue value)
		{
			// Routing through SetCorners keeps the single change check and the single Moved event.
			this.SetCorners(value.LowerLeft, value.UpperRight);
		}

		public void ExpandToPoint(Point2D point)
		{
			// Each coordinate keeps the smaller and larger extreme separately; for example,
			// (0,0)-(2,2) expanded to (3,-1) becomes (0,-1)-(3,2).
			var lower = new Point2D(Math.Min(lowerLeft.X, point.X), Math.Min(lowerLeft.Y, point.Y));
			var upper = new Point2D(Math.Max(point.X, upperRight.X), Math.Max(point.Y, upperRight.Y));
			this.SetCorners(lower, upper);
		}

		public void ExpandToBounds(IRectangle other)
		{
			// Takes the union of both bounds, so the result contains this rectangle and the other
			// one.
			var lower = new Point2D(Math.Min(other.StartPoint.X, lowerLeft.X), Math.Min(other.StartPoint.Y, lowerLeft.Y));
			var upper = new Point2D(Math.Max(other.EndPoint.X, upperRight.X), Math.Max(other.EndPoint.Y, upperRight.Y));
			this.SetCorners(lower, upper);
		}

	    public bool ContainsValue(RectangleValue value) // Returns true if the given rectangle is a subset of this rectangle
	    {
	        // Same inclusive subset rule as ContainsRectangle, applied to a RectangleValue.
	        return this.lowerLeft.X <= value.LowerLeft.X && this.lowerLeft.Y <= value.LowerLeft.Y && this.upperRight.X >= value.UpperRight.X && this.upperRight.Y >= value.UpperRight.Y;
	    }

		#region static stuffs

		private static IGeometryObject Create()
		{
			// Registry factory; the rectangle it returns starts with default corners until
			// LoadFrom runs.
			return new Rectangle();
		}

		internal static void RegisterType()
		{
			TypeRegistry.Register(RectangleNames.TypeName, RectangleNames.Descriptor, Create);
		}

		private static class RectangleNames
		{
			public const string TypeName = "S4.Geometry.Rectangle";
			public const string LowerLeftKey = "LowerLeft";
			public const string UpperRightKey = "UpperRight";

			public static TypeDescriptor Descriptor => descriptor;

			private static readonly TypeDescriptor descriptor = new TypeDescriptor(1, 0);
		}

		#endregion
	}
}
