/*
 * Wraps a ReloadSystem call on a BoxCluster so it can run through s4ob.IBoxView. Execute is the
 * only member that does work; the others throw NotSupportedException or return constants.
 */
using System;

namespace s4sogll
{
	/// <summary>
	/// Internal use only.
	/// Encapsulates events and handles the logic.
	/// </summary>
	internal class FinishEdit : s4ob.IBoxView
	{
		private readonly BoxCluster context;
		public FinishEdit(BoxCluster context)
		{
			this.context = context;
		}
		public string Name => throw new NotSupportedException();
		public bool CanExecute => true;
		public bool CanMerge => false;

		public void Execute()
		{
			context.ReloadSystem();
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
