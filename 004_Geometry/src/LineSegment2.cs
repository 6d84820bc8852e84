/*
 * A mutable two-point segment. It raises Changed only when an endpoint actually changes,
 * interpolates between its ends, and stores its endpoints under fixed keys through the type
 * registry. Changed forwards subscribers to the private Updated event, so the setters raise to the
 * same delegate that callers subscribe to.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class LineSegment2 : IGeometryObject, IDescribable, IChangeNotifier, IBoundable {

	private Point3D _startPoint;
	private Point3D _endPoint;

	public LineSegment2() {
		_startPoint = new Point3D(0.0, 0.0, 0.0);
		_endPoint = new Point3D(0.0, 0.0, 0.0);
	}

	/// <summary>
	/// Takes the first two items and enumerates the sequence twice; fewer than two items make First
	/// throw.
	/// </summary>
	public LineSegment2(IEnumerable<Point3D> enumerable) : this(enumerable.First(), enumerable.Skip(1).First()) {}

	public LineSegment2(Point3D pointA, Point3D pointB) {
		this._startPoint = pointA;
		this._endPoint = pointB;
	}

	/// <summary>
	/// Copies only the endpoints; the copy gets a new Identity and no subscribers.
	/// </summary>
	public LineSegment2(LineSegment2 pointAB) {
		this._startPoint = pointAB._startPoint;
		this._endPoint = pointAB._endPoint;
	}

	public Point3D Start {
		get { return _startPoint; }
		set {
			// An exact component-wise comparison means that assigning an equal point raises
			// nothing. A NaN component always compares unequal, so it raises on every assignment.
			if ( _startPoint.X != value.X || _startPoint.Y != value.Y || _startPoint.Z != value.Z ) {
				_startPoint = value;
				ChangeNotifier.Raise(Updated);
			}
		}
	}

	public Point3D End {
		get { return _endPoint; }
		set {
			if ( _endPoint.X != value.X || _endPoint.Y != value.Y || _endPoint.Z != value.Z ) {
				_endPoint = value;
				ChangeNotifier.Raise(Updated);
			}
		}
	}

	/// <summary>
	/// Offset runs from start to end; Length is the magnitude of the same vector.
	/// </summary>
	public Point3D Offset { get { return _endPoint - _startPoint; } }
	public double Length { get { return (_startPoint - _endPoint).Length ; } }

	public event Action Changed {
		add { Updated += value; }
		remove { Updated -= value; }
	}

	public Point3D PointAt(double fraction) {
		// 0 gives start, 1 gives end, and values outside that range extrapolate; for example,
		// start (0,0,0), end (2,0,0) and fraction 0.25 give (0.5,0,0).
		return _startPoint + fraction * (_endPoint - _startPoint);
	}

	public override string ToString() {
		return $"LineSegment - Start: {Start} End: {End}";
	}

	private event Action Updated;

	#region IEditableObject Members

	public Identity Id { get { return _id; } }
	private readonly Identity _id = new Identity();
	public string TypeName { get { return "BRASATRA.Geometry.LineSegment"; } }
	public TypeDescriptor Descriptor { get { return LineSegmentSchema.Descriptor; } }
	/// <summary>
	/// Writes the fields directly, bypassing the setters, so loading raises no Changed event.
	/// </summary>
	public void Deserialize(IPropertyStore store, KeyPrefix prefix, ReadOptions options) {
		PersistenceWriter.Read(store, prefix + LineSegmentSchema.StartKey, ref _startPoint);
		PersistenceWriter.Read(store, prefix + LineSegmentSchema.EndKey, ref _endPoint);
	}

	public void Serialize(IPropertyStore store, KeyPrefix prefix, WriteOptions options) {
		PersistenceWriter.Write(store, prefix + LineSegmentSchema.StartKey, _startPoint);
		PersistenceWriter.Write(store, prefix + LineSegmentSchema.EndKey, _endPoint);
	}

	#endregion

	#region elements

	static IGeometryObject Make() {
		return new LineSegment2();
	}

	internal static void Register() {
		TypeRegistry.Register( LineSegmentSchema.TypeKey, LineSegmentSchema.Descriptor, Make);
	}

	private static class LineSegmentSchema {
		public const string TypeKey = "BRASATRA.Geometry.LineSegment";
		public const string StartKey = "StartPoint";
		public const string EndKey = "EndPoint";
		public static TypeDescriptor Descriptor => _descriptor;
		private static readonly TypeDescriptor _descriptor = new TypeDescriptor(1, 0);
	}

	#endregion
}
