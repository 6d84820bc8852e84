/*
 * Stores a Vector3 and a SoundSource, and Execute writes the vector to the source's Start
 * property. DirectionEdit writes an orientation to Finish on the same kind of target. Undo and
 * MergeWith throw NotSupportedException.
 */
using System;
using s3;

namespace s4sogll
{
	/// <summary>
	/// Internal use only.
	/// Encapsulates events and handles the logic.
	/// </summary>
	internal class PositionEdit : s4ob.IBoxView
	{
		private readonly SoundSource target;
		private readonly Vector3 position;

		public PositionEdit(Vector3 transducerPosition, SoundSource assignedLAT)
		{
			position = transducerPosition;
			target = assignedLAT;
		}

		public string Name => throw new NotSupportedException();
		public bool CanExecute => true;
		public bool CanMerge => false;

		public void Execute()
		{
			target.Start = position;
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
