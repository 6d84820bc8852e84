namespace Persistence
{
	/// <summary>A very simple structure that tracks two indexes.</summary>
	public struct ByteRange
	{
		/// <summary>Interpretation may vary.</summary>
		public int Start { get { return start; } }

		/// <summary>Interpretation may vary.</summary>
		public int End { get { return end; } }

		private readonly int start, end;

		/// <summary>Constructor for ByteRange.</summary>
		/// <param name="first">Value to hold.</param>
		/// <param name="second">Value to hold.</param>
		public ByteRange(int first, int second)
		{
			start = first;
			end = second;
		}
	}
}
