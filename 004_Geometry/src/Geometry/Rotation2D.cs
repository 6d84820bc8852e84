using System.Numerics;
using Core;



namespace Geometry
{
///<summary>
///<para>A class to represent the rotation in a 2D space.</para>
///</summary>
///
public class Rotation2D :
	IPointSpace,
	IPersistable,
	ISaveable,
	IBinaryPersistable,
	IDescribable
{
	/// <summary>
	/// A rotation stored as a unit complex number. Multiplying by it rotates a point, and its
	/// conjugate undoes the rotation.
	/// </summary>
	private Rotation2D (System.Numerics.Complex rotation)
	{
		value = rotation;
	}

	///<summary>
	///<para>Make a copy of another rotation.</para>
	///</summary>
	///
	///<param name="op1">The rotation to make a copy of.</param>
	///
	public Rotation2D ( Rotation2D op1 ) { value = op1.value; }

	///<summary>
	///<para>Sets the rotation to 0 degrees.</para>
	///</summary>
	///
	public Rotation2D()
	{
		value =
			new System.Numerics.Complex (
				1.0,
				0.0 ); }

	///<summary>
	///<para>Sets the rotation to an angle.</para>
	///</summary>
	///
	///<param name="angle">The angle in radians.</param>
	///
	public Rotation2D ( double angle )
	{
		// The angle is in radians. For example, π/2 gives (0,1), which turns (1,0) into (0,1).
		value =
			System.Numerics.Complex.FromPolarCoordinates (
				1.0,
				angle ); }



	///<summary>The angle of this rotation in radians.</summary>
	///
	public double Angle {
		// Phase reports angles in the range (-π, π], so after setting 3π the getter returns π.
		// Refreshed is raised only when the phase differs from the new value.
		get { return value.Phase; } set { if ( this.value . Phase != value ) { this.value = System.Numerics.Complex.FromPolarCoordinates ( 1, value ); RaiseRefreshed(); }}}



	public Identifier Id =>
		id;



	public string Label =>
		"BRASATRA.Geometry.Rotation2D";



	public SchemaVersion Metadata =>
		RotationRegistration.Descriptor;



	readonly Identifier id = new Identifier();
	System.Numerics.Complex value;
	System.Action refreshed = null;

	public void Push (
		DataWriter loadSave,
		PropertyName localDataItemLabel,
		IReadContext sequenceStack
	) {
		// A missing key defaults to 0, and a rotation saved with neither part loads as the
		// identity rotation. Loading does not raise Refreshed.
		loadSave . ExchangePrimitive (
			localDataItemLabel + "RotationReal",
			out double real,
			0 );

		loadSave . ExchangePrimitive (
			localDataItemLabel + "RotationImag",
			out double imag,
			0 );

		if ( real == 0 && imag == 0 ) real = 1;

		value =
			new System.Numerics.Complex (
				real,
				imag ); }

	public void Read (
		DataWriter loadSave,
		PropertyName localDataItemLabel,
		DataReader sequenceStack
	) {
		loadSave . WriteValue (
			localDataItemLabel + "RotationReal",
			value . Real );

		loadSave . WriteValue (
			localDataItemLabel + "RotationImag",
			value . Imaginary ); }



	static IPersistable Create (
	) {
		return new Rotation2D ();
	}

	static internal void RegisterType (
	) {
		ObjectRegistry.RegisterCreator (
			"BRASATRA.Geometry.Rotation2D",
			RotationRegistration.Descriptor,
			Create ); }


	///<inheritdoc/>
	public event System.Action Refreshed {
		add {
			System.Action local2;
			System.Action local = this.refreshed;
			do {
				local2 = local;
				System.Action handler3 = (System.Action) System.Delegate.Combine ( local2, value );
				local = System.Threading.Interlocked.CompareExchange<System.Action> ( ref this.refreshed,
				 handler3, local2 ); }
			while ( local != local2 ); }
		remove {
			System.Action local2;
			System.Action local = this.refreshed;
			do {
				local2 = local;
				System.Action handler3 = (System.Action) System.Delegate.Remove ( local2, value );
				local = System.Threading.Interlocked.CompareExchange<System.Action> ( ref this.refreshed,
				 handler3, local2 ); }
			while ( local != local2 ); }}

	///<summary>
	///<para>Transform a position using this rotation.</para>
	///</summary>
	///
	///<param name="vector">The position to transform.</param>
	///
	///<returns>The transformed position.</returns>
	///
	public Point2D Project ( Point2D vector ) {
		// Treats the point as x + iy and multiplies it by the rotation. Rotating (1,0) by 90°
		// gives (0,1).
		var operand = new System.Numerics.Complex ( vector[0], vector[1] );
		operand *= value;
		return new Point2D ( operand.Real, operand.Imaginary ); }

	///<summary>
	///<para>Transform a position using the inverse of this rotation.</para>
	///</summary>
	///
	///<param name="vector">The position to transform.</param>
	///
	///<returns>The transformed position.</returns>
	///
	public Point2D Unproject ( Point2D vector ) {
		var operand = new System.Numerics.Complex ( vector[0], vector[1] );
		// For a unit value the conjugate equals the inverse, so this reverses Project.
		operand *= System.Numerics.Complex.Conjugate ( value );
		return new Point2D ( operand.Real, operand.Imaginary ); }

	///<summary>
	///<para>Get a rotation which is the inverse of the controlled rotation.</para>
	///</summary>
	///
	///<returns>The inverse rotation.</returns>
	///
	public Rotation2D Conjugate() {
		return new Rotation2D ( System.Numerics.Complex.Conjugate ( value ) ); }

	///<summary>
	///<para>Get a rotation which is a result of applying one rotation followed by another.</para>
	///</summary>
	///
	///<param name="op1">The first rotation to apply.</param>
	///
	///<param name="op2">The rotation to apply second.</param>
	///
	///<returns>The result of applying op2 followed by op1.</returns>
	///
	public static Rotation2D Multiply ( Rotation2D op1, Rotation2D op2 ) {
		// Complex multiplication is commutative, so the order of the operands does not change the
		// result.
		return
			new Rotation2D (
				op2.value *
				op1.value ); }

	///<summary>
	///<para>Apply a rotation followed by this rotation.</para>
	///</summary>
	///
	///<param name="op1">The rotation to be applied first.</param>
	///
	public void Multiply ( Rotation2D op1 ) {
		// Changes this instance in place and notifies subscribers such as the poses that are
		// attached to it.
		value = op1.value * value;
		RaiseRefreshed(); }

	void RaiseRefreshed () { refreshed?.Invoke(); }

	static class RotationRegistration
	{
		public const string TypeName = "BRASATRA.Geometry.Rotation2D";
		public const string RealKey = "RotationReal";
		public const string ImagKey = "RotationImag";

		static readonly SchemaVersion descriptor = new SchemaVersion ( 1, 0 );
		public static SchemaVersion Descriptor => descriptor; }}}
