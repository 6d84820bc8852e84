/*
 * Written from NativeOptimizer's calls (the first commit declares the same entry points in
 * jalveRixOptLib.cs as NelsonInterop, left out with the jalverix dialect): the Drarovo optimiser's
 * entry points of Nelson_Dll.dll under the names NativeOptimizer uses, and the header that hands
 * the response buffers over (three counts, the frequencies and four tables of row pointers).
 */
using System;
using System.Runtime.InteropServices;

internal struct ResponseBuffers
{
	public int FrequencyCount;
	public int TweeterCount;
	public int WooferCount;
	public IntPtr Frequencies;
	public IntPtr TweeterReal;
	public IntPtr TweeterImaginary;
	public IntPtr WooferReal;
	public IntPtr WooferImaginary;
}

internal static unsafe class NativeMethods
{
	[DllImport("Nelson_Dll.dll", EntryPoint = "Nelson_MatLabInit")]
	internal static extern int InitializeLibrary();

	[DllImport("Nelson_Dll.dll", EntryPoint = "Nelson_Initial_Check")]
	internal static extern int ResetState();

	[DllImport("Nelson_Dll.dll", EntryPoint = "Nelson_Setup_Speaker")]
	internal static extern int SetFrequency(double deviceType);

	[DllImport("Nelson_Dll.dll", EntryPoint = "Nelson_Optimizer")]
	internal static extern int Initialize(double center, double angle, int itemCount, int parameterCount, double* items, double offsetX, double offsetY, double dontCare, double tolerance, double reserved);

	[DllImport("Nelson_Dll.dll", EntryPoint = "Nelson_Get_Frequencies")]
	internal static extern int GetFrequencies(int capacity, int* count, double* frequencies);

	[DllImport("Nelson_Dll.dll", EntryPoint = "Nelson_Get_Nchannels")]
	internal static extern int GetChannelCounts(int* wooferCount, int* tweeterCount);

	[DllImport("Nelson_Dll.dll", EntryPoint = "Nelson_SF_Response")]
	internal static extern int ComputeResponse(ResponseBuffers* buffers);

	[DllImport("Nelson_Dll.dll", EntryPoint = "Nelson_Get_Error")]
	internal static extern int GetLastError(byte* buffer, int length);
}
