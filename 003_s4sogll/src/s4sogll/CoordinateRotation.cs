using s3;
using Core;

namespace s4sogll
{
	internal static class CoordinateRotation
	{
		internal static Vector3 ToGlobalPoint(Vector3 deltaPos, Vector3 transducerPosition, Duration transducerOrientation)
		{
			// Create a vector with the position delta from the point of view of the assigned transducer
			// The transducer is the center of a local vetor space

			// Calculate Vector
			var relDeltaPos = new Point3(deltaPos[0], deltaPos[1], deltaPos[2]);

			// To put global vectors into a local coord. system, rotate them backwards
			var rotZ = new TransformStep(new Point3(0, -1, 0), transducerOrientation[2]);// Rotate back first
			var rotY = new TransformStep(new Point3(-1, 0, 0), transducerOrientation[1]);// Rotate back second
			var rotX = new TransformStep(new Point3(0, 0, 1), transducerOrientation[0]);// Rotate back third

			// SUPER IMPORTANT!! ... ORDER OF MULTIPLICATION!

			// Rotate vectors
			// R1(R2(R3(P)))
			relDeltaPos = rotZ.MapForward(relDeltaPos);
			relDeltaPos = rotY.MapForward(relDeltaPos);
			relDeltaPos = rotX.MapForward(relDeltaPos);

			// Add transducer position to rotate vector to get the relative position again
			relDeltaPos += new Point3(transducerPosition[0], transducerPosition[1], transducerPosition[2]);

			// Return point
			return new Vector3(relDeltaPos[0], relDeltaPos[1], relDeltaPos[2]);
		}
	}
}
