/*
 * Assigns a stored IRouteEntry to a FrameModel's Entry when executed. The constructor only stores
 * its arguments, so a null target causes a failure at Execute, not at construction. The edit
 * cannot be undone.
 */
using System;

namespace s4sogll
{
	/// <summary>
	/// Internal use only.
	/// Encapsulates events and handles the logic.
	/// </summary>
	internal class ReceiverAssignmentEdit : s4ob.IBoxView
	{
		private readonly IRouteEntry entry;
		private readonly FrameModel target;

		public ReceiverAssignmentEdit(IRouteEntry entry, FrameModel assignedGLL)
		{
			this.entry = entry;
			target = assignedGLL;
		}

		public string Name => throw new NotSupportedException();
		public bool CanExecute => true;
		public bool CanMerge => false;

		public void Execute()
		{
			target.Entry = entry;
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
