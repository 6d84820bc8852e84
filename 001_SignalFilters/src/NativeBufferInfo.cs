/*
 * Describes a native buffer by its size, kind and pointer-sized data, reserved and origin fields.
 */
using System;

internal struct NativeBufferInfo
	{
		public int Size;
		public int Kind;
		public nint Data;
		public nint Reserved;
		public nint Origin;
	}
