using s3;
using s4co;

namespace s4sogll
{
	internal static class CoordinateRotation
	{
		internal static Vector3 ToGlobalPoint(Vector3 deltaPos, Vector3 transducerPosition, Duration transducerOrientation)
		{
			// Create a vector with the position delta from the point of view of the assigned transducer
			// The transducer is the center of a local vetor space

			// Calculate Vector
			var relDeltaPos = new Point3(deltaPos.get_kxni(0), deltaPos.get_kxni(1), deltaPos.get_kxni(2));

			// To put global vectors into a local coord. system, rotate them backwards
			var rotZ = new s4ge.TransformStep(new Point3(0, -1, 0), transducerOrientation.get_etju(2));// Rotate back first
			var rotY = new s4ge.TransformStep(new Point3(-1, 0, 0), transducerOrientation.get_etju(1));// Rotate back second
			var rotX = new s4ge.TransformStep(new Point3(0, 0, 1), transducerOrientation.get_etju(0));// Rotate back third

			// SUPER IMPORTANT!! ... ORDER OF MULTIPLICATION!

			// Rotate vectors
			// R1(R2(R3(P)))
			relDeltaPos = rotZ.njsr(relDeltaPos);
			relDeltaPos = rotY.njsr(relDeltaPos);
			relDeltaPos = rotX.njsr(relDeltaPos);

			// Add transducer position to rotate vector to get the relative position again
			relDeltaPos += new Point3(transducerPosition.get_kxni(0), transducerPosition.get_kxni(1), transducerPosition.get_kxni(2));

			// Return point
			return new Vector3(relDeltaPos.get_sedh(0), relDeltaPos.get_sedh(1), relDeltaPos.get_sedh(2));
		}
	}
}
