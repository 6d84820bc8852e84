/// <summary>
/// Channel arrangement reported by a frequency axis: mono, stereo or surround.
/// </summary>
public enum ChannelLayout
	{
		Mono = 0,
		Stereo = 1,
		Surround = 2
	}
