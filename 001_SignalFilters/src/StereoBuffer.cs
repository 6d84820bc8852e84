/// <summary>
/// Pairs an input and an output native buffer description with a count.
/// </summary>
internal struct StereoBuffer
	{
		public NativeBufferInfo Input;
		public NativeBufferInfo Output;
		public int Count;
	}
