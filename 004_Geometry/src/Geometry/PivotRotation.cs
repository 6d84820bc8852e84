using Core;
using Utils;

namespace Geometry
{
    /// <summary>
    /// Transformation of an oriented object in space (<see cref="PositionOrientation"/>) by rotating it
    /// around a given position with a given rotation.
    /// </summary>
    public class PivotRotation
    {
        #region Fields

        /// <summary>
        /// Both fields are checked for null in the constructor and never reassigned.
        /// </summary>
        private readonly Position rotationPosition;
        private readonly Rotation rotation;

        #endregion

        #region Construction

        /// <summary>
        /// Creates a new rotation transformer for the given rotation position and rotation.
        /// </summary>
        /// <param name="rotationPosition">The fixed position for the rotation to happen around.</param>
        /// <param name="rotation">The rotation to apply, relative to the overall reference system.</param>
        public PivotRotation(Position rotationPosition, Rotation rotation)
        {
            ParameterCheck.ParameterNotNull(rotationPosition, nameof(rotationPosition));
            ParameterCheck.ParameterNotNull(rotation, nameof(rotation));

            this.rotationPosition = rotationPosition;
            this.rotation = rotation;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Moves the object around the rotation position and takes over the rotation.
        /// </summary>
        /// <param name="toChange">The position and orientation of the object to be changed.</param>
        public void ApplyRotation(PositionOrientation toChange)
        {
            // Rotates the object about the pivot: take the vector from pivot to object, rotate it,
            // and add it back to the pivot. Example: with pivot (1,0) and object (2,0), if the
            // rotation maps (1,0) to (0,1), the object ends at (1,1).
            var position = rotationPosition.Value.Translation2;
            var pointingVectorToChange = toChange.Forward2.Translation2 - position;
            var pointingVectorTransformed = rotation.MapForward(pointingVectorToChange);
            var positionTransformed = position + pointingVectorTransformed;

            toChange.Forward2.Translation2 = positionTransformed;
            // The orientation is set to the given rotation itself, not composed with the object's
            // previous one.
            toChange.Inverse.CopyFrom(rotation);
        }

        #endregion
    }
}
