/*
 * Captures an environment name, a transducer position and orientation, a speed of sound and a
 * damping value. Execute then passes all five to SoundSceneModel.AddBox in one call, in the same
 * order the constructor takes them. The constructor checks none of them, so a null name or a zero
 * speed reaches AddBox unchanged.
 */
using System;
using s3;

namespace s4sogll
{
	/// <summary>
	/// Internal use only.
	/// Encapsulates events and handles the logic.
	/// </summary>
	internal class ConfigureEdit : s4ob.IBoxView
	{
		private readonly double damping;
		private readonly double speedOfSound;
		private readonly string environmentName;
		private readonly SoundSceneModel data;
		private readonly Duration trdOr;
		private readonly Vector3 trdPos;

		public ConfigureEdit(string environmentName, Vector3 transducerPosition, Duration transducerOrientation, double speedOfSound, double damping, SoundSceneModel assignedData)
		{
			this.environmentName = environmentName;
			this.trdPos = transducerPosition;
			this.trdOr = transducerOrientation;
			this.speedOfSound = speedOfSound;
			this.damping = damping;
			this.data = assignedData;
		}

		public string Name => throw new NotSupportedException();
		public bool CanExecute => true;
		public bool CanMerge => false;

		public void Execute()
		{
			data.AddBox(environmentName, trdPos, trdOr, speedOfSound, damping);
		}

		public void Undo()
		{
			throw new NotSupportedException();
		}

		public s4ob.IBoxView MergeWith(s4ob.IBoxView other)
		{
			throw new NotSupportedException();
		}
	}
}
