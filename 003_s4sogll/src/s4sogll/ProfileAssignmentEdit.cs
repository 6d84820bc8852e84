/*
 * Assigns a stored IRegionInfo to a ChannelGroup's Header when executed.
 */
using System;

namespace s4sogll
{
	/// <summary>
	/// Internal use only.
	/// Encapsulates events and handles the logic.
	/// </summary>
	internal class ProfileAssignmentEdit : s4ob.IBoxView
	{
		private readonly ChannelGroup target;
		private readonly IRegionInfo region;

		public ProfileAssignmentEdit(IRegionInfo region, ChannelGroup assignedGLL)
		{
			// Neither argument is checked, so a null ChannelGroup only fails once Execute runs.
			// Name, Undo and MergeWith throw NotSupportedException.
			this.region = region;
			target = assignedGLL;
		}

		public string Name => throw new NotSupportedException();
		public bool CanExecute => true;
		public bool CanMerge => false;

		public void Execute()
		{
			target.Header = region;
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
