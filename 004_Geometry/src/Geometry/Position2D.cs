/*
 * A 2D mapper that moves points by a Translation2D: MapBackward translates a point and MapForward
 * undoes it. The translation is the object's only geometric state. Because both constructors
 * subscribe to its Refreshed event, any refresh of it, including one made through the exposed
 * Translation, raises Remapped. Its persistence methods throw NotSupportedException.
 */
using System.Collections.Generic;
using Core;



namespace Geometry
{



///<summary>
///<para>A class to represent a position in a 2D coordinate system.</para>
///</summary>
///
internal class Position2D:
	IPointMapper,
	IPersistable,
	ISaveable,
	IBinaryPersistable,
	IDescribable
{
	/// <summary>
	/// Both constructors subscribe to Refreshed, so a change of the translation raises Remapped.
	/// </summary>
	public Position2D ()
	{
		translation = new Translation2D();
		translation.Refreshed += OnTranslationRefreshed;
	}

	public Position2D (Translation2D vector) {
		translation = new Translation2D ( vector );
		translation.Refreshed += OnTranslationRefreshed; }



	public Translation2D Translation { get { return translation; }}



	///<summary>An event which triggers when this object is changed.</summary>
	///
	public event System.Action Remapped {
		// Each accessor builds the combined or reduced delegate and publishes it with
		// Interlocked.CompareExchange. It retries when another thread changed the field between
		// the read and the swap, so concurrent subscriptions are not lost.
		add {
			System.Action local2;
			System.Action local = this.remapped;
			do {
				local2 = local;
				System.Action handler3 = (System.Action) System.Delegate.Combine ( local2, value );
				local = System.Threading.Interlocked.CompareExchange<System.Action> ( ref this.remapped,
				 handler3, local2 ); }
			while ( local != local2 ); }
		remove {
			System.Action local2;
			System.Action local = this.remapped;
			do {
				local2 = local;
				System.Action handler3 = (System.Action) System.Delegate.Remove ( local2, value );
				local = System.Threading.Interlocked.CompareExchange<System.Action> ( ref this.remapped,
				 handler3, local2 ); }
			while ( local != local2 ); }}



	public void Translate ( Translation2D vector ) {
		translation . TranslateBy ( vector ); }

	public Point2D MapForward ( Point2D p ) {
		translation . UntranslatePointInPlace ( ref p );
		return p; }

	public Point2D MapBackward ( Point2D p ) {
		translation . TranslatePointInPlace ( ref p );
		return p; }



	public Identifier Id =>
		id;



	public string Label =>
		typeName;



	public SchemaVersion Metadata =>
		descriptor;



	readonly Translation2D translation;
	System.Action remapped = null;
	const string typeName = "BRASATRA.Geometry.Position2D";
	static readonly SchemaVersion descriptor = new SchemaVersion ( 1, 0 );
	readonly Identifier id = new Identifier();

	public void Push (
		DataWriter loadSave,
		PropertyName localDataItemLabel,
		IReadContext sequenceStack
	) {
		throw new System.NotSupportedException(); }

	public void Read (
		DataWriter loadSave,
		PropertyName localDataItemLabel,
		DataReader sequenceStack
	) {
		throw new System.NotSupportedException (); }



	void OnTranslationRefreshed (
	) {
		RaiseRemapped(); }

	/// <summary>
	/// The ?. operator reads the field once, so a handler removed on another thread between the
	/// null check and the call cannot cause a null dereference.
	/// </summary>
	void RaiseRemapped (
	) {
		remapped?.Invoke();
	}}}
