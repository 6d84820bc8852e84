/*
 * Public edit that assigns a stored s3.BoxGain to an ExternalFilterSource's Key when executed.
 * SourceSelectionEdit does the same for a FilterBand target. The constructor only stores its
 * arguments, so any problem with them shows up at Execute.
 */
using System;

namespace s4sogll
{
	/// <summary>
	/// Internal use only.
	/// Encapsulates events and handles the logic.
	/// </summary>
	public class SourceLinkEdit : s4ob.IBoxView
	{
		private readonly s3.BoxGain positionDelays;
		private readonly ExternalFilterSource target;

		public SourceLinkEdit(s3.BoxGain positionDelays, ExternalFilterSource assignedGLL)
		{
			this.positionDelays = positionDelays;
			target = assignedGLL;
		}

		public string Name => throw new NotSupportedException();
		public bool CanExecute => true;
		public bool CanMerge => false;

		public void Execute()
		{
			target.Key = positionDelays;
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
