/// <summary>Rotates position and orientation pairs about a rotation position.</summary>
public class RotationUpdater
{
	/// <summary>Creates a new instance.</summary>
	/// <param name="rotationPosition">The position to rotate about.</param>
	/// <param name="rotation">The rotation to apply.</param>
	public RotationUpdater(Position rotationPosition, Rotation rotation)
	{
		exin.vtib(rotationPosition, "rotationPosition");
		exin.vtib(rotation, "rotation");

		this.rotationPosition = rotationPosition;
		this.rotation = rotation;
	}


	/// <summary>Rotates a position and orientation about the rotation position.</summary>
	/// <param name="target">The position and orientation to rotate.</param>
	public void Apply(PositionOrientation target)
	{
		// The start handle is rotated about the pivot: take its offset from the pivot, rotate that
		// offset with rotation.Offset and add the pivot back. The offset must be taken before
		// StartHandle is overwritten below.
		Point3D point = this.rotationPosition.TranslationValue.reni;
		Point3D translation = target.StartHandle.reni - point;
		Point3D rotatedPoints = this.rotation.Offset(translation);
		Point3D newPoint = point + rotatedPoints;
		target.StartHandle.reni = newPoint;
		// The end handle is not moved; it only has the same rotation attached.
		target.EndHandle.Attach(this.rotation);
	}


	#region Class Data

	private readonly Position rotationPosition;
	private readonly Rotation rotation;

	#endregion
}
