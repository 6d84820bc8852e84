/*
 * An immutable rectangle value with a binary form. The corners can be set only by the constructor,
 * and WithLowerLeft or WithUpperRight return new values. ToBytes packs the four doubles in the
 * order LowerLeft.X, LowerLeft.Y, UpperRight.X, UpperRight.Y, at 8 bytes each in machine byte
 * order, for 32 bytes in total. FromBytes reads them back from offsets 0, 8, 16 and 24 and ignores
 * the instance it is called on, so it works on default(RectangleValue).
 */
using System;
using System.Linq;
using S4.Core;
using S4.Utils;

// A rectangle is defined by its lower left and upper right corner points (in that order).  It is therefore easy to determine
// the width and height of the rectangle.  It is therefore necessary to supply the upper right corner point as well as the
// lower left one to create a rectangle.
namespace BRASATRA.Geometry
{
	public struct RectangleValue : IBinaryValue
	{
		/// <summary>
		/// Rebuilt on every access from the current corners; nothing is cached.
		/// </summary>
		private byte[] bytes => BitConverter.GetBytes(LowerLeft.X).Concat(BitConverter.GetBytes(LowerLeft.Y)).Concat(BitConverter.GetBytes(UpperRight.X)).Concat(BitConverter.GetBytes(UpperRight.Y)).ToArray();
		private Point2D lowerLeft;
		private Point2D upperRight;

		public RectangleValue(Point2D lowerLeft, Point2D upperRight) : this()
		{
			this.LowerLeft = lowerLeft;
			this.UpperRight = upperRight;
		}

		public Point2D LowerLeft
		{
			get => lowerLeft;
			private set => lowerLeft = value;
		}

		public Point2D UpperRight
		{
			get => upperRight;
			private set => upperRight = value;
		}

		// Returns the width in X
		public double Width => UpperRight.X - LowerLeft.X;

		// Returns the width in Y
		public double Height => UpperRight.Y - LowerLeft.Y;

		public RectangleValue WithLowerLeft(Point2D point)
		{
			// Returns a new value; this one keeps its corners.
			return new RectangleValue(point, this.UpperRight);
		}

		public RectangleValue WithUpperRight(Point2D point)
		{
			return new RectangleValue(this.LowerLeft, point);
		}

		// Returns true if the given rectangle is a subset of this rectangle
		public bool Contains(RectangleValue other)
		{
			// Inclusive on every edge, so equal rectangles contain each other.
			return this.LowerLeft.X <= other.LowerLeft.X && this.LowerLeft.Y <= other.LowerLeft.Y && this.UpperRight.X >= other.UpperRight.X && this.UpperRight.Y >= other.UpperRight.Y;
		}

		public bool ContainsBounds(IRectangle other) // Returns true if the given rectangle is a subset of this rectangle
		{
			return this.LowerLeft.X <= other.StartPoint.X && this.LowerLeft.Y <= other.StartPoint.Y && this.UpperRight.X >= other.EndPoint.X && this.UpperRight.Y >= other.EndPoint.Y;
		}

		#region IBinaryValue

		public IBinaryValue FromBytes(byte[] data)
		{
			// The data must hold at least 32 bytes, or BitConverter throws.
			var lower = new Point2D(BitConverter.ToDouble(data, 0), BitConverter.ToDouble(data, 8));
			var upper = new Point2D(BitConverter.ToDouble(data, 16), BitConverter.ToDouble(data, 24));
			return new RectangleValue(lower, upper);
		}

		public string TypeName()
		{
			// This is the name that identifies the binary form, which differs from the struct's
			// own full name.
			return "S4.Geometry._2D.RectangleStruct";
		}

		public byte[] ToBytes()
		{
			return bytes;
		}

		#endregion
	}
}
