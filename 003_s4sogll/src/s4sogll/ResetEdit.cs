/*
 * Defers a RefreshState call on a SingleSourceModel until Execute runs. Because no other state is
 * held, executing the edit again simply repeats that call.
 */
using System;

namespace s4sogll
{
	/// <summary>
	/// Internal use only.
	/// Encapsulates events and handles the logic.
	/// </summary>
	internal class ResetEdit : s4ob.IBoxView
	{
		private readonly SingleSourceModel context;
		public ResetEdit(SingleSourceModel context)
		{
			this.context = context;
		}
		public string Name => throw new NotSupportedException();
		public bool CanExecute => true;
		public bool CanMerge => false;

		public void Execute()
		{
			context.RefreshState();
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
