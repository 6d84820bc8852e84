/*
 * Stores an integer and a SpeakerFrame, and Execute assigns the integer to the frame's Count. The
 * value is not range-checked here, so zero or a negative number is passed straight to the setter.
 */
using System;

namespace s4sogll
{
	/// <summary>
	/// Internal use only.
	/// Encapsulates events and handles the logic.
	/// </summary>
	internal class CountEdit : s4ob.IBoxView
	{
		private readonly int count;
		private readonly SpeakerFrame target;

		public CountEdit(int count, SpeakerFrame assignedGLL)
		{
			this.count = count;
			target = assignedGLL;
		}

		public string Name => throw new NotSupportedException();
		public bool CanExecute => true;
		public bool CanMerge => false;

		public void Execute()
		{
			target.Count = count;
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
