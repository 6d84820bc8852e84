/*
 * Assigns a stored Direction to an InternalFilterModel's Forward property when executed.
 * PathLinkEdit sets the same model type's Backward property. The edit cannot be undone or merged.
 */
using System;

namespace s4sogll
{
	/// <summary>
	/// Internal use only.
	/// Encapsulates events and handles the logic.
	/// </summary>
	internal class PathAssignmentEdit : s4ob.IBoxView
	{
		private readonly Direction direction;
		private readonly InternalFilterModel target;

		public PathAssignmentEdit(Direction direction, InternalFilterModel assignedGLL)
		{
			this.direction = direction;
			target = assignedGLL;
		}

		public string Name => throw new NotSupportedException();
		public bool CanExecute => true;
		public bool CanMerge => false;

		public void Execute()
		{
			target.Forward = direction;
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
