using System.Collections.Generic;
using System.Numerics;
using Core;



namespace Geometry
{



///<summary>
///<para>A class to represent the rotation in a 2D space.</para>
///</summary>
///
public class Orientation2D :
	IPointMapper,
	IPersistable,
	ISaveable,
	IBinaryPersistable,
	IDescribable
{
	/// <summary>
	/// A pose that holds only a rotation. Its rotation field is readonly, so the same instance is
	/// kept and changed in place.
	/// </summary>
	public Orientation2D () { rotation = new Rotation2D(); }
	public Orientation2D (Rotation2D rotation) { this.rotation = new Rotation2D ( rotation ); }

	///<summary>
	///<para>Transform a position from the parent space to the child space.</para>
	///</summary>
	///
	///<param name="vector">The position in the parent space to transform.</param>
	///
	///<returns>The position in the child space.</returns>
	///
	public Point2D MapForward ( Point2D vector )
	{
		return rotation . Unproject(vector); }



	///<summary>
	///<para>Transform a position from the child space to the parent space.</para>
	///</summary>
	///
	///<param name="vector">The position in the child space to transform.</param>
	///
	///<returns>The position in the parent space.</returns>
	///
	public Point2D MapBackward ( Point2D vector )
	{
		return rotation . Project(vector); }



	public Rotation2D Rotation { get { return rotation; }}



	/// <summary>
	/// This composes the argument onto the current rotation instead of replacing it. Setting a
	/// rotation of 90° twice yields 180°.
	/// </summary>
	public void SetRotation ( Rotation2D rotation )
	{
		this.rotation . Multiply ( rotation );
		RaiseRemapped();
	}

	void RaiseRemapped (
	) {
		remapped?.Invoke();
	}

	///<inheritdoc/>
	public event System.Action Remapped { add { System.Action handler = this . remapped; System.Action handler2; do { handler2 = handler; System.Action handler3 = (System.Action) System.Delegate . Combine ( handler2, value ); handler = System . Threading . Interlocked.CompareExchange < System.Action > ( ref this . remapped, handler3, handler2 ); } while ( handler != handler2 ); } remove { System.Action handler = this.remapped; System.Action handler2; do { handler2 = handler; System.Action handler3 = (System.Action) System.Delegate.Remove ( handler2, value ); handler = System.Threading.Interlocked.CompareExchange<System.Action> ( ref this.remapped, handler3, handler2 ); } while ( handler != handler2 ); }}

	public Identifier Id =>
		id;



	public string Label =>
		"BRASATRA.Geometry.Orientation2D";

	public SchemaVersion Metadata =>
		OrientationRegistration.Descriptor;



	private readonly Rotation2D rotation;
	private System.Action remapped = null;
	private readonly Identifier id = new Identifier();

	public void Push (
		DataWriter loadSave,
		PropertyName localDataItemLabel,
		IReadContext sequenceStack
	) {
		// Load goes through SetRotation, so the loaded rotation is multiplied onto the current
		// one. It equals the stored value only when the current one is the identity, as it is
		// after Create.
		var orientation = (Rotation2D) (object) ObjectRegistry.LoadDictionary (loadSave, localDataItemLabel + "Rotation", sequenceStack);
		SetRotation(orientation); }

	public void Read (
		DataWriter loadSave,
		PropertyName localDataItemLabel,
		DataReader sequenceStack
	) {
		// Saved through ObjectRegistry under the "Rotation" suffix, where Load reads it.
		ObjectRegistry.SaveObject ( rotation, loadSave, localDataItemLabel + "Rotation", sequenceStack ); }



	static IPersistable Create (
	) {
		return new Orientation2D();
	}

	static internal void RegisterType (
	) {
		ObjectRegistry.RegisterCreator ( "BRASATRA.Geometry.Orientation2D", OrientationRegistration.Descriptor, Create ); }


	static class OrientationRegistration
	{
		public const string TypeName = "BRASATRA.Geometry.Orientation2D";
		public const string RotationName = "Rotation";

		static readonly SchemaVersion descriptor = new SchemaVersion ( 1, 0 );
		public static SchemaVersion Descriptor => descriptor; }}}
