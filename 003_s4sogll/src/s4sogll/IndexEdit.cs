/*
 * Removes the box at a stored index from a BoxCluster when executed.
 */
using System;

namespace s4sogll
{
	/// <summary>
	/// Internal use only.
	/// Encapsulates events and handles the logic.
	/// </summary>
	internal class IndexEdit : s4ob.IBoxView
	{
		private readonly int index;
		private readonly BoxCluster target;

		public IndexEdit(int index, BoxCluster assignedGLLBase)
		{
			this.index = index;
			target = assignedGLLBase;
		}

		public string Name => throw new NotSupportedException();
		public bool CanExecute => true;
		public bool CanMerge => false;

		public void Execute()
		{
			// The index is not checked in this class, so an out-of-range value, such as a negative
			// one, is left for RemoveBoxAt to handle.
			target.RemoveBoxAt(index);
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
