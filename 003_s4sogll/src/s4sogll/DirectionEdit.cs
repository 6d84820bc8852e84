/*
 * Stores an orientation and a SoundSource, and Execute writes the orientation to the source's
 * Finish property. PositionEdit writes to the same kind of target, but to its Start property. Undo
 * and MergeWith are not supported.
 */
using System;
using s3;

namespace s4sogll
{
	/// <summary>
	/// Internal use only.
	/// Encapsulates events and handles the logic.
	/// </summary>
	internal class DirectionEdit : s4ob.IBoxView
	{
		private readonly SoundSource target;
		private readonly Duration orientation;

		public DirectionEdit(Duration transducerOrientation, SoundSource assignedLAT)
		{
			orientation = transducerOrientation;
			target = assignedLAT;
		}

		public string Name => throw new NotSupportedException();
		public bool CanExecute => true;
		public bool CanMerge => false;

		public void Execute()
		{
			target.Finish = orientation;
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
