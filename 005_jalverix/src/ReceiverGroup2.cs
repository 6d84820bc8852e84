/*
 * Named, fixed group of ChannelInfo members, copied from the sequence passed in. AveragePosition
 * is the mean of Position over every Positions entry of every member. AverageOffset applies Normalized to each
 * entry's Orientation.Forward(Axis) and then to their sum. Count counts members, not entries.
 */
using System.Linq;
using System.Collections.Generic;

internal class ReceiverGroup2 : ChannelGroupDefinition
{
	private readonly string name;

	private readonly List<ChannelInfo> channels = new List<ChannelInfo>();

	public string Name => name;

	public FilterGains AveragePosition
	{
		get
		{
			FilterGains result = new FilterGains(0.0, 0.0, 0.0);
			int entryCount = 0;
			for (int i = 0; i < channels.Count; i++)
			{
				for (int j = 0; j < channels[i].Positions.Count; j++)
				{
					result += channels[i].Positions[j].Position;
					entryCount++;
				}
			}
			if (entryCount > 0)
			{
				// The divisor counts entries, not members: members with 1 and 3 entries give entryCount =
				// 4 and a scale of 0.25; with no entries the result stays zero.
				result *= 1.0 / entryCount;
			}
			return result;
		}
	}

	public FilterGains AverageOffset
	{
		get
		{
			FilterGains result = new FilterGains(0.0, 0.0, 0.0);
			int entryCount = 0;
			for (int i = 0; i < channels.Count; i++)
			{
				for (int j = 0; j < channels[i].Positions.Count; j++)
				{
					ReceiverPosition position = channels[i].Positions[j];
					FilterGains offset = position.Orientation.Forward(position.Axis).Normalized();
					result += offset;
					entryCount++;
				}
			}
			if (entryCount > 0)
			{
				result = result.Normalized();
			}
			return result;
		}
	}

	public int Count => channels.Count;

	public ReceiverGroup2(IEnumerable<ChannelInfo> members, string groupName)
	{
		channels = new List<ChannelInfo>(members);
		name = groupName;
	}

	public ChannelInfo GetMember(int index)
	{
		if (index >= 0 && index < channels.Count)
		{
			return channels[index];
		}
		// Indices outside 0 to Count - 1 throw.
		throw new System.ArgumentOutOfRangeException();
	}
}
