/*
 * Mutable list of channel numbers, created empty and exposed directly.
 */
using System.Collections.Generic;

public class FilterChannelGroup
{
	public IList<int> FilterChannels => filterChannels;

	private readonly IList<int> filterChannels = new List<int>();
}
