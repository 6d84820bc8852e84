/*
 * Wraps the native optimizer library. Every native call returns a status, and Check turns any
 * status other than SuccessCode into an exception carrying the library's last error text. Managed
 * arrays are pinned with fixed for the length of each call so the native side can read and write
 * them directly. Results are copied into new managed arrays before the pins are released.
 */
using System;
using System.Collections.Generic;

internal static class NativeOptimizer
{
  public static void SetFrequency (double frequency)
  {
    // Each device selection first initializes the library and clears its state, in that order,
    // before setting the value.
    Check (NativeMethods.InitializeLibrary);
    Check (NativeMethods.ResetState);
    Check (() => NativeMethods.SetFrequency (frequency));
  }

  public static unsafe void InitializeNative (double center, double angle, int itemCount, int parameterCount, double[] items, double offsetX, double offsetY, double dontCare, double tolerance)
  {
    fixed (double* itemData = items)
    {
      Check (NativeMethods.Initialize (center, angle, itemCount, parameterCount, itemData, offsetX, offsetY, dontCare, tolerance, 0d));
    }
  }

  public static unsafe double[] ReadResults ()
  {
    // The native side reports how many of the 300 slots it filled, and only that many are copied
    // out.
    const int capacity = 300;
    double[] results;
    fixed (double* buffer = new double[capacity])
    {
      int count;
      Check (NativeMethods.GetFrequencies (capacity, &count, buffer));
      results = new double[count];
      for (int i = 0; i < count; i++)
        results [i] = buffer [i];
    }
    return results;
  }

  public static unsafe double[] ComputeResponse (int channelCount, double[] frequencies)
  {
    int wooferCount, tweeterCount;
    Check (NativeMethods.GetChannelCounts (&wooferCount, &tweeterCount));
    // The response layout depends on the device's woofer and tweeter counts, so the channel total
    // must agree before any buffers are allocated.
    if (wooferCount + tweeterCount != channelCount)
      throw new Exception ("Number of channels from filter channel groups does not match the sum of numbers of woofers and tweeters in the QFlex device used.");

    int length = frequencies.Length;
    // Each part is one flat array of count times length values, and row r starts at r * length.
    var wooferReal = new double[wooferCount * length];
    var wooferImaginary = new double[wooferCount * length];
    var tweeterReal = new double[tweeterCount * length];
    var tweeterImaginary = new double[tweeterCount * length];

    var buffers = default (ResponseBuffers);
    buffers.WooferCount = wooferCount;
    buffers.TweeterCount = tweeterCount;
    buffers.FrequencyCount = length;

    double[] response;
    fixed (double* frequencyData = frequencies)
    fixed (double* wooferRealData = wooferReal, wooferImaginaryData = wooferImaginary, tweeterRealData = tweeterReal, tweeterImaginaryData = tweeterImaginary)
    fixed (double** wooferRealRows = new double*[wooferCount], wooferImaginaryRows = new double*[wooferCount], tweeterRealRows = new double*[tweeterCount], tweeterImaginaryRows = new double*[tweeterCount])
    {
      buffers.Frequencies = new IntPtr (frequencyData);

      // The native side receives arrays of row pointers, each pointing into the pinned flat array,
      // so it sees two-dimensional data per channel.
      FillRows (wooferRealRows, wooferRealData, wooferCount, length);
      buffers.WooferReal = new IntPtr (wooferRealRows);

      FillRows (wooferImaginaryRows, wooferImaginaryData, wooferCount, length);
      buffers.WooferImaginary = new IntPtr (wooferImaginaryRows);

      FillRows (tweeterRealRows, tweeterRealData, tweeterCount, length);
      buffers.TweeterReal = new IntPtr (tweeterRealRows);

      FillRows (tweeterImaginaryRows, tweeterImaginaryData, tweeterCount, length);
      buffers.TweeterImaginary = new IntPtr (tweeterImaginaryRows);

      Check (NativeMethods.ComputeResponse (&buffers));
      // For example, 2 woofers, 1 tweeter and 3 frequencies give 18 values: woofer 0 across all
      // frequencies first, then woofer 1, then the tweeter, each as real and imaginary pairs.
      response = Interleave (wooferReal, wooferImaginary, tweeterReal, tweeterImaginary);
    }
    return response;
  }

  private static unsafe void FillRows (double** rows, double* data, int rowCount, int rowLength)
  {
    for (int row = 0; row < rowCount; row++)
      rows [row] = data + row * rowLength;
  }

  private static double[] Interleave (double[] wooferReal, double[] wooferImaginary, double[] tweeterReal, double[] tweeterImaginary)
  {
    double[] values = new double[2 * (wooferReal.Length + tweeterReal.Length)];
    int position = 0;
    for (int i = 0; i < wooferReal.Length; i++)
    {
      values [position] = wooferReal [i];
      values [position + 1] = wooferImaginary [i];
      position += 2;
    }
    for (int i = 0; i < tweeterReal.Length; i++)
    {
      values [position] = tweeterReal [i];
      values [position + 1] = tweeterImaginary [i];
      position += 2;
    }
    return values;
  }

  private static string ReadString (byte[] buffer)
  {
    // Reads up to the first zero byte and maps each byte to the character with the same code.
    var characters = new List<char> ();
    foreach (byte value in buffer)
    {
      if (value == 0)
        break;
      characters.Add ((char) value);
    }
    return new string (characters.ToArray ());
  }

  private static void Check (Func<int> call)
  {
    Check (call ());
  }

  private static unsafe void Check (int result)
  {
    if (result != SuccessCode)
    {
      var message = new byte[1000];
      fixed (byte* messageData = message)
      {
        NativeMethods.GetLastError (messageData, message.Length);
      }
      throw new Exception (ReadString (message));
    }
  }

  /// <summary>
  /// This is the status value that native calls return on success.
  /// </summary>
  public static readonly int SuccessCode = 1;
}
