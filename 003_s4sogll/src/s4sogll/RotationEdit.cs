/*
 * Stores an orientation and a SoundSceneModel, and Execute writes the orientation to the scene
 * model's Extent. OffsetEdit sets the same model's Position, so the two together place and turn
 * the scene model.
 */
using System;
using s3;

namespace s4sogll
{
	/// <summary>
	/// Internal use only.
	/// Encapsulates events and handles the logic.
	/// </summary>
	internal class RotationEdit : s4ob.IBoxView
	{
		private readonly Duration orientation;
		private readonly SoundSceneModel target;

		public RotationEdit(Duration transducerOrientation, SoundSceneModel assignedData)
		{
			orientation = transducerOrientation;
			target = assignedData;
		}

		public string Name => throw new NotSupportedException();
		public bool CanExecute => true;
		public bool CanMerge => false;

		public void Execute()
		{
			target.Extent = orientation;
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
