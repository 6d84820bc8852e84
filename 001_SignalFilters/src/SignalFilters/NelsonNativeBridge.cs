/*
 * Bridges to the native Nelson_Dll.dll library through P/Invoke declarations and converts between
 * .NET strings and the null-terminated byte strings those entry points take. ThrowLastError
 * fetches the library's last error text into a pinned buffer and raises it as an exception.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Linq;

namespace SignalFilters
{
	/// <summary>
	/// Implementation backend for Drarovo QFlex FIR filter data file communication via Nelson_Dll library.
	/// </summary>
	internal partial class NelsonNativeBridge: IWriter
	{
		#region Private constants
		
		private const int Success = 1;

		#endregion

		#region Private symbolic function names for imports

		[System.Runtime.InteropServices.DllImport("Nelson_Dll.dll", EntryPoint = "Nelson_Get_Error")]
		private static extern unsafe int GetError(byte* buffer, int length);
		
		[System.Runtime.InteropServices.DllImport("Nelson_Dll.dll", EntryPoint = "Nelson_MatLabInit")]
		private static extern int MatLabInit();
		
		/// <summary>
		/// Both pointers should address null-terminated byte strings such as ToNullTerminatedBytes
		/// builds, pinned for the whole call.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("Nelson_Dll.dll", EntryPoint = "Nelson_Write_Files")]
		private static extern unsafe int WriteFiles(byte* path, byte* name);
		
		[System.Runtime.InteropServices.DllImport("Nelson_Dll.dll", EntryPoint = "Nelson_Initial_Check")]
		private static extern int InitialCheck();
		
		[System.Runtime.InteropServices.DllImport("Nelson_Dll.dll", EntryPoint = "Nelson_MatLabClose")]
		private static extern void MatLabClose();
		
		[System.Runtime.InteropServices.DllImport("Nelson_Dll.dll", EntryPoint = "Nelson_Put_SF_Response_and_redesign_SFs")]
		private static extern unsafe int PutResponseAndRedesign(global::SignalFilters.NativeHeader* header, int count);

		#endregion

		#region Filename formatting

		private byte[] ToNullTerminatedBytes(string text)
		{
			System.Collections.Generic.List<byte> temp = new global::System.Collections.Generic.List<byte>();
			char[] characters = text.ToCharArray();
			for (int index = 0; index < characters.Length; ++index)
			{
				// Keeps only the low byte of each UTF-16 char, so "ab" becomes 97, 98 and a
				// terminating 0; characters above U+00FF lose their high byte.
				temp.Add((byte)characters[index]);
			}
			temp.Add((byte)0);
			return temp.ToArray();
		}

		#endregion

		#region Other helper functions

		private string FromNullTerminatedBytes(byte[] bytes)
		{
			System.Collections.Generic.List<char> temp = new global::System.Collections.Generic.List<char>();
			for (int index = 0; index < bytes.Length; ++index)
			{
				// Stops at the first zero byte; with none, the whole array is converted, each byte
				// widened to the char with the same code.
				if (bytes[index] == 0)
				{
					break;
				}
				temp.Add((char)bytes[index]);
			}
			return new string(temp.ToArray());
		}
		
		private unsafe void ThrowLastError()
		{
			byte[] message = new byte[1000];
			// Pinning lets the native call write into the array; a return other than 1 raises
			// Unknown error instead of the buffer text, so both paths always throw.
			fixed (byte* buffer = message)
			{
				if (GetError(buffer, message.Length) != 1)
				{
					throw new System.Exception("Unknown error.");
				}
			}
			throw new System.Exception(this.FromNullTerminatedBytes(message));
		}

		#endregion
	}
}
