/*
 * Plain value struct holding a device id, flags and native-sized handle, context, buffer, cookie
 * and token fields.
 */
using System;

internal struct NativeDeviceInfo
	{
		public int Id;
		public int Flags;
		public int Reserved;
		public nint Handle;
		public nint Context;
		public nint Buffer;
		public nint Cookie;
		public nint Token;
	}
