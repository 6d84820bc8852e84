/*
 * Stores a string-and-double Tuple and a SoundSource, and Execute assigns the whole tuple to the
 * source's Pair property.
 */
using System;

namespace s4sogll
{
	/// <summary>
	/// Internal use only.
	/// Encapsulates events and handles the logic.
	/// </summary>
	internal class NamedValueEdit : s4ob.IBoxView
	{
		private readonly SoundSource target;
		private readonly Tuple<string, double> pair;

		public NamedValueEdit(Tuple<string, double> paramValueTuple, SoundSource assignedLAT)
		{
			// System.Tuple is immutable, so the stored pair cannot change between construction and
			// Execute.
			pair = paramValueTuple;
			target = assignedLAT;
		}

		public string Name => throw new NotSupportedException();
		public bool CanExecute => true;
		public bool CanMerge => false;

		public void Execute()
		{
			target.Pair = pair;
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
