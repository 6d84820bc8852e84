using System.Linq;

namespace SignalFilters
{
	internal partial class NelsonNativeBridge
	{
		/// <summary>
		/// Hands the frequencies and the woofer and tweeter responses to the library, which
		/// redesigns the beam steering filters for the device type and writes the files to the
		/// folder of <paramref name="source"/> under its file name. A failed call throws the
		/// library's error text.
		/// </summary>
		public unsafe void Write(string source, QFlexFilterSet parent)
		{
			double[] frequencies = parent.Frequencies.ToArray();
			double[] wooferReal = parent.WooferRealParts.ToArray();
			double[] wooferImaginary = parent.WooferImaginaryParts.ToArray();
			double[] tweeterReal = parent.TweeterRealParts.ToArray();
			double[] tweeterImaginary = parent.TweeterImaginaryParts.ToArray();
			int length = frequencies.Length;

			if (MatLabInit() != Success || InitialCheck() != Success)
			{
				this.ThrowLastError();
			}
			try
			{
				fixed (double* frequencyData = frequencies, wooferRealData = wooferReal, wooferImaginaryData = wooferImaginary,
					tweeterRealData = tweeterReal, tweeterImaginaryData = tweeterImaginary)
				fixed (double** wooferRealRows = new double*[System.Math.Max(parent.WooferCount, 1)],
					wooferImaginaryRows = new double*[System.Math.Max(parent.WooferCount, 1)],
					tweeterRealRows = new double*[System.Math.Max(parent.TweeterCount, 1)],
					tweeterImaginaryRows = new double*[System.Math.Max(parent.TweeterCount, 1)])
				{
					// One row of length values per driver, in the order of the filter set.
					for (int driver = 0; driver < parent.WooferCount; driver++)
					{
						wooferRealRows[driver] = wooferRealData + driver * length;
						wooferImaginaryRows[driver] = wooferImaginaryData + driver * length;
					}
					for (int driver = 0; driver < parent.TweeterCount; driver++)
					{
						tweeterRealRows[driver] = tweeterRealData + driver * length;
						tweeterImaginaryRows[driver] = tweeterImaginaryData + driver * length;
					}

					global::SignalFilters.NativeHeader header = default(global::SignalFilters.NativeHeader);
					header.Version = length;
					header.Flags = parent.TweeterCount;
					header.Count = parent.WooferCount;
					header.Handle = (System.IntPtr)frequencyData;
					header.Buffer = (System.IntPtr)tweeterRealRows;
					header.Size = (System.IntPtr)tweeterImaginaryRows;
					header.Offset = (System.IntPtr)wooferRealRows;
					header.Limit = (System.IntPtr)wooferImaginaryRows;

					if (PutResponseAndRedesign(&header, parent.FilterType) != Success)
					{
						this.ThrowLastError();
					}
				}

				string folder = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(source));
				fixed (byte* path = this.ToNullTerminatedBytes(folder), name = this.ToNullTerminatedBytes(System.IO.Path.GetFileName(source)))
				{
					if (WriteFiles(path, name) != Success)
					{
						this.ThrowLastError();
					}
				}
			}
			finally
			{
				MatLabClose();
			}
		}
	}
}
