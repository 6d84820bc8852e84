/*
 * Stores an index and a SoundSceneModel, and Execute calls RemoveBox with that index.
 */
using System;

namespace s4sogll
{
	/// <summary>
	/// Internal use only.
	/// Encapsulates events and handles the logic.
	/// </summary>
	internal class SelectIndexEdit : s4ob.IBoxView
	{
		private readonly int index;
		private readonly SoundSceneModel target;

		public SelectIndexEdit(int index, SoundSceneModel assignedData)
		{
			this.index = index;
			target = assignedData;
		}

		public string Name => throw new NotSupportedException();
		public bool CanExecute => true;
		public bool CanMerge => false;

		public void Execute()
		{
			// The index is passed without a bounds check, so RemoveBox decides what happens for an
			// out-of-range value.
			target.RemoveBox(index);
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
