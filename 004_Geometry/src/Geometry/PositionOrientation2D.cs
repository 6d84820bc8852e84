/*
 * A 2D pose made of a rotation and a translation. MapBackward rotates a point and then translates
 * it, and MapForward undoes those steps in reverse order, so the two are inverses. Every
 * constructor and Push subscribe the pose to both parts' Refreshed events through Attach, so a
 * change in either part raises Remapped. Push replaces both parts from stored data, and Read
 * writes them under the same key suffixes.
 */
using System.Collections.Generic;
using Core;



namespace Geometry
{
public class PositionOrientation2D :
	IPointMapper,
	IPersistable,
	ISaveable,
	IBinaryPersistable,
	IDescribable
{
	public PositionOrientation2D (
	) {
		translation = new Translation2D();
		rotation = new Rotation2D();
		Attach();
	}

	public PositionOrientation2D (
		Rotation2D orientation,
		Translation2D translation
	) {
		this.translation = new Translation2D ( translation );
		rotation = new Rotation2D ( orientation );
		Attach();
	}

	public PositionOrientation2D (
		PositionOrientation2D positionOrientation
	) {
		translation = new Translation2D ( positionOrientation . translation );
		rotation = new Rotation2D ( positionOrientation . rotation );
		Attach();
	}



	public Point2D MapForward (
		Point2D vector
	) {
		vector = translation . Unproject (vector);
		return rotation . Unproject (vector);
	}

	public Point2D MapBackward (
		Point2D vector
	) {
		vector = rotation . Project (vector);
		return translation . Project (vector);
	}



	public Rotation2D Rotation {
		get {
			return rotation; }}



	public Translation2D Translation {
		get {
			return translation; }}



	/// <summary>
	/// The copy gets new part objects and its own subscriptions, but none of this pose's Remapped
	/// handlers.
	/// </summary>
	public PositionOrientation2D Clone (
	) {
		return new PositionOrientation2D ( this );
	}

	/// <summary>
	/// The rotation is the product of both rotations, and the translation is the first offset plus
	/// the second offset rotated by the first rotation: R1·R2·p + R1·t2 + t1. For example, a first
	/// pose rotated 90° with offset (1, 0) and an unrotated second pose with offset (1, 0) give
	/// offset (1, 0) + (0, 1) = (1, 1).
	/// </summary>
	public static PositionOrientation2D Combine (
		PositionOrientation2D positionOrientation1,
		PositionOrientation2D positionOrientation2
	) {
		var orientation =
			Rotation2D . Multiply (
				positionOrientation1 . Rotation,
				positionOrientation2 . Rotation );
		var translation =
			new Translation2D (
				positionOrientation1 . Translation . Offset +
				positionOrientation1 . Rotation . Project (
					positionOrientation2 . Translation . Offset ) );

		return
			new PositionOrientation2D (
				orientation,
				translation );
	}

	public void Translate (
		Translation2D translation
	) {
		this.translation . TranslateBy (translation);
	}

	/// <summary>
	/// Rotation2D.Multiply raises Refreshed, which reaches listeners as Remapped through
	/// OnPartChanged.
	/// </summary>
	public void Rotate (
		Rotation2D orientation
	) {
		rotation . Multiply (orientation);
	}

	private void Attach (
	) {
		translation . Refreshed += OnPartChanged;
		rotation . Refreshed += OnPartChanged;
	}

	void OnPartChanged (
	) {
		RaiseRemapped();
	}

	void RaiseRemapped (
	) {
		remapped?.Invoke();
	}

	public event System.Action Remapped {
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

	public Identifier Id =>
		id;



	public string Label =>
		"BRASATRA.Geometry.PositionOrientation2D";



	public SchemaVersion Metadata =>
		PositionOrientationRegistration.Descriptor;



	/// <summary>
	/// These fields are not readonly because Push swaps in the loaded parts.
	/// </summary>
	private Translation2D translation;
	private Rotation2D rotation;
	private System.Action remapped = null;
	private readonly Identifier id = new Identifier();

	/// <summary>
	/// The part fields are replaced with the loaded objects, and the pose subscribes to those
	/// instead of the old parts.
	/// </summary>
	public void Push (
		DataWriter loadSave,
		PropertyName localDataItemLabel,
		IReadContext sequenceStack
	) {
		// Detaching first stops the old parts, if still referenced elsewhere, from raising
		// Remapped on this pose after they are replaced. No Remapped is raised for the load
		// itself.
		translation . Refreshed -= OnPartChanged;
		rotation . Refreshed -= OnPartChanged;
		translation = (Translation2D) (object) ObjectRegistry.LoadDictionary (loadSave, localDataItemLabel + "Translation2D", sequenceStack);
		rotation = (Rotation2D) (object) ObjectRegistry.LoadDictionary (loadSave, localDataItemLabel + "Rotation2D", sequenceStack);
		Attach(); }

	public void Read (
		DataWriter loadSave,
		PropertyName localDataItemLabel,
		DataReader sequenceStack
	) {
		ObjectRegistry.SaveObject ( translation, loadSave, localDataItemLabel + "Translation2D", sequenceStack );
		ObjectRegistry.SaveObject ( rotation, loadSave, localDataItemLabel + "Rotation2D", sequenceStack ); }



	/// <summary>
	/// RegisterType hands this factory to ObjectRegistry, so a stored pose can be recreated with
	/// default parts and then filled by Push.
	/// </summary>
	static IPersistable Create (
	) {
		return new PositionOrientation2D();
	}

	static internal void RegisterType (
	) {
		ObjectRegistry.RegisterCreator ( "BRASATRA.Geometry.PositionOrientation2D", PositionOrientationRegistration.Descriptor, Create );
	}


	static class PositionOrientationRegistration
	{
		public const string TypeName = "BRASATRA.Geometry.PositionOrientation2D";
		public const string TranslationName = "Translation2D";
		public const string RotationName = "Rotation2D";

		static readonly SchemaVersion descriptor = new SchemaVersion ( 1, 0 );
		public static SchemaVersion Descriptor => descriptor; }}}
