using System.Collections.Generic;
using System.Linq;
using Core;



namespace Geometry
{



/// <summary>
/// An axis-aligned box that can be changed, with start as the lower-left corner and end as the
/// upper-right. Each setter raises Changed only when a coordinate actually differs.
/// </summary>
public class Rectangle :
	IEdge,
	IPersistable,
	ISaveable,
	IBinaryPersistable,
	IDescribable {
	private Rectangle () {}

	public Rectangle ( IEdge rectangle ) {
		start = rectangle . Start;
		end = rectangle . End; }

	public Rectangle ( Point2D lowerLeft, Point2D upperRight )
	{
		start = lowerLeft;
		end = upperRight; }

	/// <summary>
	/// The first point seeds both corners, so one point gives a rectangle with zero width and
	/// height. First() throws on an empty sequence.
	/// </summary>
	public Rectangle ( System.Collections.Generic.IEnumerable<Point2D> points ) {
		start = points.First();
		end = points.First();

		foreach ( var point in points.Skip ( 1 ) )
			this.Include(point); }



	/// <summary>
	/// Comparing X and Y separately avoids raising Changed when the same point is assigned again.
	/// </summary>
	public Point2D Start { get { return start; } set { if ( ( start.X != value.X ) || ( start.Y != value.Y ) ) { start = value; Notifier.SafeInvoke(changed); }}}

	public Point2D End { get { return end; } set { if ( ( end.X != value.X ) || ( end.Y != value.Y ) ) { end = value; Notifier.SafeInvoke(changed); }}}

	public event System.Action Changed {
		add {
			InternalChanged += value; }
		remove {
			InternalChanged -= value; }}



	/// <summary>
	/// Edges are inclusive, so a point on the border counts as touching.
	/// </summary>
	public bool Touches ( Point2D p ) {
		return
			( p.X >= start.X ) && ( p.X <= end.X ) &&
			( p.Y >= start.Y ) && ( p.Y <= end.Y ); }

	/// <summary>
	/// Returns true when op2 overlaps this rectangle on both axes; shared edges count as
	/// overlapping.
	/// </summary>
	public bool Intersects ( IEdge op2 ) {
		if ( start . X > op2 . End . X )
			return false;
		if ( start . Y > op2 . End . Y )
			return false;
		if ( end . X < op2 . Start . X )
			return false;
		if ( end . Y < op2 . Start . Y )
			return false;
		return true; }



	public Identifier Id =>
		id;



	public string Label =>
		"BRASATRA.Geometry.Rectangle";



	public SchemaVersion Metadata =>
		RectangleRegistration.Descriptor;



	Point2D start;
	Point2D end;
	System.Action changed = null;
	readonly Identifier id = new Identifier();

	///<summary>
	///<para>The width of this rectangle.</para>
	///</summary>
	///
	public double Width {
		get {
			return
				end . X - start . X; }}



	///<summary>
	///<para>The height of this rectangle.</para>
	///</summary>
	///
	public double Height {
		get {
			return
				end . Y - start . Y; }}



	/// <summary>
	/// A private event that holds the handlers; the public Changed event forwards to it. Changes
	/// use a compare-and-swap loop so that concurrent add and remove do not lose handlers.
	/// </summary>
	event System.Action InternalChanged {
		add {
			System.Action local2;
			System.Action local = this.changed;
			do {
				local2 = local;
				System.Action handler3 = (System.Action) System.Delegate.Combine ( local2, value );
				local = System.Threading.Interlocked.CompareExchange<System.Action> ( ref this.changed,
				 handler3, local2 ); }
			while ( local != local2 ); }
		remove {
			System.Action local2;
			System.Action local = this.changed;
			do {
				local2 = local;
				System.Action handler3 = (System.Action) System.Delegate.Remove ( local2, value );
				local = System.Threading.Interlocked.CompareExchange<System.Action> ( ref this.changed,
				 handler3, local2 ); }
			while ( local != local2 ); }}


	///<summary>
	///<para>Set the corners of this rectangle.</para>
	///</summary>
	///
	///<param name="lowerLeft">The new lower-left corner.</param>
	///
	///<param name="upperRight">The new upper-right corner.</param>
	///
	public void Set (Point2D lowerLeft, Point2D upperRight) {
		// Changed is raised at most once, even when both corners change.
		if ( ( start.X != lowerLeft.X ) || ( start.Y != lowerLeft.Y ) || ( end.X != upperRight.X ) || ( end.Y != upperRight.Y ) ) {
			start = lowerLeft;
			end = upperRight;
			Notifier.SafeInvoke(changed); }}

	///<summary>
	///<para>Set the corners of this rectangle to those of a box.</para>
	///</summary>
	///
	///<param name="rectangle">The box to take the corners from.</param>
	///
	public void Set (BoundingBox2D rectangle) {
		this.Set ( rectangle.LowerLeft, rectangle.UpperRight ); }

	///<summary>
	///<para>Add a point to this rectangle, where the result is the union of the rectangle and the point.</para>
	///</summary>
	///
	///<param name="vector">The point to add.</param>
	///
	public void Include ( Point2D vector ) {
		// This assumes start is at most end on each axis. Including (5,-1) in the rectangle
		// (0,0)-(2,2) gives (0,-1)-(5,2).
		Point2D lowerleft = new Point2D ( System.Math.Min(start.X, vector.X), System.Math.Min(start.Y, vector.Y) );
		Point2D upperRight = new Point2D ( System.Math.Max(vector.X, end.X), System.Math.Max(vector.Y, end.Y) );
		this.Set ( lowerleft, upperRight ); }

	///<summary>
	///<para>Add a rectangle to this rectangle, where the result is the union of the two rectangles.</para>
	///</summary>
	///
	///<param name="rectangle">The rectangle to add.</param>
	///
	public void Include (IEdge rectangle) {
		Point2D lowerLeft = new Point2D ( System.Math.Min ( rectangle.Start.X, start.X ), System.Math.Min ( rectangle.Start.Y, start.Y ) );
		Point2D upperRight = new Point2D ( System.Math.Max ( rectangle.End.X, end.X ), System.Math.Max ( rectangle.End.Y, end.Y ) );
		this.Set ( lowerLeft, upperRight ); }

	/// <summary>
	/// It is true when rectangle lies fully inside this rectangle, edges included.
	/// </summary>
	public bool ContainsBox ( BoundingBox2D rectangle ) {
		return
			( start.X <= rectangle.LowerLeft.X ) &&
			( start.Y <= rectangle.LowerLeft.Y ) &&
			( end.X >= rectangle.UpperRight.X ) &&
			( end.Y >= rectangle.UpperRight.Y ); }



	public void Push (
		DataWriter loadSave,
		PropertyName localDataItemLabel,
		IReadContext sequenceStack
	) {
		// Loading writes the fields through ref and does not raise Changed.
		ListSerializer.ReadVector2 ( loadSave, localDataItemLabel + "LowerLeft", out start );
		ListSerializer.ReadVector2 ( loadSave, localDataItemLabel + "UpperRight", out end ); }

	public void Read (
		DataWriter loadSave,
		PropertyName localDataItemLabel,
		DataReader sequenceStack
	) {
		// The keys must match the ones Load reads: LowerLeft, then UpperRight.
		ListSerializer.WriteVector2 ( loadSave, localDataItemLabel + "LowerLeft", start );
		ListSerializer.WriteVector2 ( loadSave, localDataItemLabel + "UpperRight", end ); }



	static IPersistable Create (
	) {
		// A factory used by the registry. The corners are left at their defaults until Load fills
		// them.
		return new Rectangle();
	}

	static internal void RegisterType (
	) {
		ObjectRegistry.RegisterCreator ( "BRASATRA.Geometry.Rectangle", RectangleRegistration.Descriptor, Create ); }


	static class RectangleRegistration
	{
		public const string TypeName = "BRASATRA.Geometry.Rectangle";
		public const string LowerLeftName = "LowerLeft";
		public const string UpperRightName = "UpperRight";

		static readonly SchemaVersion descriptor = new SchemaVersion ( 1, 0 );
		public static SchemaVersion Descriptor => descriptor; }}}
