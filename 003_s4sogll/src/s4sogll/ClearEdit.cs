/*
 * Delays a RefreshBoxes call on a SoundSceneModel until Execute runs. The edit holds no other
 * state, so executing it again just repeats that call.
 */
using System;

namespace s4sogll
{
	/// <summary>
	/// Internal use only.
	/// Encapsulates events and handles the logic.
	/// </summary>
	internal class ClearEdit : s4ob.IBoxView
	{
		private readonly SoundSceneModel target;

		public ClearEdit(SoundSceneModel assignedData)
		{
			target = assignedData;
		}

		public string Name => throw new NotSupportedException();
		public bool CanExecute => true;
		public bool CanMerge => false;

		public void Execute()
		{
			target.RefreshBoxes();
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
