/*
 * Maps points between a plane in 3D and 2D coordinates on it. Each constructor fixes an origin at
 * Normal times Distance, an x axis from the in-plane part of arm2End, and a y axis as the normal
 * crossed with x. It also sets a 2D offset built from the negated local coordinates of arm1End.
 * ToLocal and ToWorld then use these fields for opposite directions.
 */
using Core;



namespace Geometry
{



public class CoordinateFrame
{
	public CoordinateFrame (
		Plane axis
	) {
		// When the normal is parallel to Y, Y has no in-plane part to build an x axis from, so X
		// is used instead. Here arm1End is zero, which makes the offset zero.
		var normal =
			axis.Normal . IsParallelTo ( UnitY, 0.000001 ) ?
				UnitX :
				UnitY;
		Initialize (
			axis,
			new Vector3 ( 0, 0, 0 ),
			normal ); }

	public CoordinateFrame (
		Plane axis,
		Vector3 arm1End,
		Vector3 arm2End
	) {
		Initialize ( axis, arm1End, arm2End );
	}

	public CoordinateFrame (
		Plane axis,
		Vector3 arm1End,
		Vector3 arm2End,
		Vector3 direction
	) {
		var normal = axis.Normal;
		origin = axis.Normal * axis.Distance;

		xAxis = arm2End - normal * ( normal * arm2End );
		xAxis = xAxis . Normalized();

		yAxis = normal . Cross ( xAxis );
		yAxis = yAxis . Normalized();

		// Flips y so it points along direction, which also negates Line and the handedness of the
		// frame.
		if ( yAxis * direction < 0 )
			yAxis = yAxis * ( -1.0 );

		var temp = new Point2D ( arm1End * xAxis, arm1End * yAxis );
		offset = new Translation2D ( - temp );
	}

	public Vector3 Line {
		get {
			return
				xAxis . Cross ( yAxis ); }}


	public Vector3 Offset {
		get {
			return
				ToWorld ( Point2D.Zero() ); }}


	public Plane ReferencePlane {
		get {
			double distance = Offset.Dot(Line);

			return new Plane (
				Line * ( distance > 0 ? 1 : -1 ),
				System.Math.Abs ( distance ) ); }}


	public Point2D ToLocal (
		Vector3 position
	) {
		var temp = new Point2D (position * xAxis, position * yAxis);
		offset . TranslatePointInPlace ( ref temp );
		return temp;
	}

	public Vector3 ToWorld (
		Point2D position
	) {
		var cp = offset . Unproject ( position );
		return
			xAxis * cp [ 0 ] +
			yAxis * cp [ 1 ] +
			origin; }


	void Initialize (
		Plane axis,
		Vector3 arm1End,
		Vector3 arm2End
	) {
		var normal = axis.Normal;
		origin = axis.Normal * axis.Distance;

		xAxis = arm2End - normal * ( normal * arm2End );
		xAxis = xAxis . Normalized();

		yAxis = normal . Cross ( xAxis );
		yAxis = yAxis . Normalized();

		var temp = new Point2D ( arm1End * xAxis, arm1End * yAxis );
		offset = new Translation2D(-temp); }

	static readonly Vector3 UnitX = new Vector3 ( 1, 0, 0 );
	static readonly Vector3 UnitY = new Vector3 ( 0, 1, 0 );


	Vector3 origin;
	Translation2D offset;
	Vector3 xAxis;
	Vector3 yAxis; }}
