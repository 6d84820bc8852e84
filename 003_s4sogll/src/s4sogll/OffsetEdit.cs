/*
 * Stores a Vector3 and a SoundSceneModel, and Execute assigns the vector to the scene model's
 * Position. The value is stored unchanged, with no conversion or checking. Undo and MergeWith
 * throw NotSupportedException, and CanMerge is false.
 */
using System;
using s3;

namespace s4sogll
{
	/// <summary>
	/// Internal use only.
	/// Encapsulates events and handles the logic.
	/// </summary>
	internal class OffsetEdit : s4ob.IBoxView
	{
		private readonly Vector3 position;
		private readonly SoundSceneModel target;

		public OffsetEdit(Vector3 transducerPosition, SoundSceneModel assignedData)
		{
			position = transducerPosition;
			target = assignedData;
		}

		public string Name => throw new NotSupportedException();
		public bool CanExecute => true;
		public bool CanMerge => false;

		public void Execute()
		{
			target.Position = position;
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
