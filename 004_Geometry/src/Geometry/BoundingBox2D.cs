/*
 * Axis-aligned 2D box held as a lower-left and an upper-right corner, with width and height taken
 * as corner differences, copies that replace one corner, and containment tests against another box
 * or an IEdge. ToBytes and LoadBytes share one 32-byte layout: four doubles in the order
 * LowerLeft.X, LowerLeft.Y, UpperRight.X, UpperRight.Y at offsets 0, 8, 16 and 24. Bytes written
 * by one can be read back by the other on a machine with the same byte order.
 */
using System.Collections.Generic;
using System.Linq;
using Core;



namespace Geometry
{
public struct BoundingBox2D : IBinaryStruct
{
	public
	BoundingBox2D (
		Point2D lowerLeft,
		Point2D upperRight
	) {
		// A struct constructor must assign every field before it may call the property setters,
		// and clearing the struct to default does that.
		this = default(BoundingBox2D);
		LowerLeft = lowerLeft;
		UpperRight = upperRight; }

	public Point2D LowerLeft {
		get {
			return
				lowerLeftCorner; }
		private set {
			lowerLeftCorner = value; }}

	public Point2D UpperRight {
		get {
			return
				upperRightCorner; }
		private set {
			upperRightCorner = value; }}

	/// <summary>
	/// No ordering of the corners is enforced, so swapped corners give a negative Width or Height.
	/// For corners (1, 2) and (4, 7), Width is 3 and Height is 5.
	/// </summary>
	public double Width {
		get {
			return
				UpperRight . X -
				LowerLeft . X; }}

	public double Height {
		get {
			return
				UpperRight . Y -
				LowerLeft . Y; }}



	///<summary>
	///<para>Get a rectangle resulting by changing the lower-left value of this rectangle.</para>
	///</summary>
	///
	///<param name="lowerLeft">The new lower-left value.</param>
	///
	///<returns>The requested value.</returns>
	///
	public BoundingBox2D WithLowerLeft ( Point2D lowerLeft ) {
		return
			new BoundingBox2D(
				lowerLeft,
				UpperRight ); }



	///<summary>
	///<para>Get a rectangle resulting by changing the upper-right value of this rectangle.</para>
	///</summary>
	///
	///<param name="upperRight">The new upper-right value.</param>
	///
	///<returns>The requested value.</returns>
	///
	public BoundingBox2D WithUpperRight ( Point2D upperRight ) {
		return
			new BoundingBox2D(
				LowerLeft,
				upperRight ); }

	/// <summary>
	/// Returns true only when rectangle lies fully inside this box.
	/// </summary>
	public bool ContainsBox ( BoundingBox2D rectangle ) {
		if ( LowerLeft . X > rectangle . LowerLeft . X )
			return false;
		if ( LowerLeft . Y > rectangle . LowerLeft . Y )
			return false;
		if ( UpperRight . X < rectangle . UpperRight . X )
			return false;
		if ( UpperRight . Y < rectangle . UpperRight . Y )
			return false;
		return true; }

	/// <summary>
	/// Treats the IEdge's Start as its lower-left corner and its End as its upper-right corner.
	/// Equal coordinates count as inside.
	/// </summary>
	public bool ContainsRect ( IEdge rectangle ) {
		if ( LowerLeft . X > rectangle . Start . X )
			return false;
		if ( LowerLeft . Y > rectangle . Start . Y )
			return false;
		if ( UpperRight . X < rectangle . End . X )
			return false;
		if ( UpperRight . Y < rectangle . End . Y )
			return false;
		return true; }

	/// <summary>
	/// Needs at least 32 bytes. The current box is ignored, and a new box holding the read values
	/// is returned.
	/// </summary>
	public IBinaryStruct
	LoadBytes (
		byte[] dataStackItem
	) {
		var lowerLeft =
			new Point2D (
				System.BitConverter.ToDouble (
					dataStackItem,
					0 ),
				System.BitConverter.ToDouble (
					dataStackItem,
					8 ) );

		var upperRight =
			new Point2D (
				System.BitConverter.ToDouble (
					dataStackItem,
					16 ),
				System.BitConverter.ToDouble (
					dataStackItem,
					24 ) );

		return
			new BoundingBox2D (
				lowerLeft,
				upperRight ); }



	public string
	ToText (
	) =>
		"BRASATRA.Geometry._2D.RectangleStruct";



	public byte[]
	ToBytes (
	) {
		var resultList = new System.Collections.Generic.List<byte>();
		resultList.AddRange ( System.BitConverter.GetBytes ( LowerLeft.X ).ToList() );
		resultList.AddRange ( System.BitConverter.GetBytes ( LowerLeft.Y ).ToList() );
		resultList.AddRange ( System.BitConverter.GetBytes ( UpperRight.X ).ToList() );
		resultList.AddRange ( System.BitConverter.GetBytes ( UpperRight.Y ).ToList() );
		return resultList.ToArray(); }



	Point2D lowerLeftCorner;
	Point2D upperRightCorner; }}
