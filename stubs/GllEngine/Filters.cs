/*
 * Stand-in for the vendor engine's filter-bank and frequency types (s3.BoxGain, s3.Precision, s3.AudioBuffer),
 * which no registry serves. A filter bank is a delay plus a chain of filters: a filter with a centre frequency
 * is a peaking section (gain in dB, quality q), one without is a plain gain. Called members only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

namespace s3
{
	/// <summary>One filter of a bank.</summary>
	public class BankFilter
	{
		public BankFilter(double gain, double frequency = 0, double q = 1)
		{
			nmnn = gain;
			Frequency = frequency;
			Q = q;
		}

		/// <summary>Gain in dB.</summary>
		public double nmnn { get; }

		public double Frequency { get; }

		public double Q { get; }

		public Complex Response(double f)
		{
			var g = Math.Pow(10, nmnn / 20);
			if (Frequency <= 0 || f <= 0)
				return g;
			return 1 + (g - 1) / new Complex(1, Q * (f / Frequency - Frequency / f));
		}
	}

	/// <summary>A filter bank.</summary>
	public class BoxGain
	{
		public BoxCollection<BankFilter> efnm { get; } = new BoxCollection<BankFilter>();

		/// <summary>Delay in seconds.</summary>
		public double Delay { get; set; }

		public Complex Response(double f)
		{
			var h = efnm.Aggregate(Complex.One, (acc, filter) => acc * filter.Response(f));
			return h;
		}

		/// <summary>The response on the given frequencies (delay kept apart).</summary>
		public AudioBuffer lhmh(Precision frequencies)
		{
			var values = frequencies.dcgp().Select(Response).ToArray();
			return new AudioBuffer(frequencies, values, Delay);
		}

		/// <summary>A copy.</summary>
		public BoxGain lhmh()
		{
			var copy = new BoxGain { Delay = Delay };
			copy.efnm.AddRange(efnm);
			return copy;
		}
	}

	/// <summary>A list of frequencies.</summary>
	public class Precision
	{
		private readonly double[] frequencies;

		public Precision(IEnumerable<double> frequencies)
		{
			this.frequencies = frequencies.ToArray();
		}

		public double[] dcgp()
		{
			return (double[])frequencies.Clone();
		}
	}

	public static class FrequencyFactory
	{
		public enum FrequencyKind
		{
			Default
		}

		/// <summary>The default grid: 20 Hz to 20 kHz, linear, 1000 points.</summary>
		public static Precision cpki(FrequencyKind kind)
		{
			const int count = 1000;
			return new Precision(Enumerable.Range(0, count).Select(i => 20.0 + i * (20000.0 - 20.0) / (count - 1)));
		}
	}

	/// <summary>A complex response on a frequency list, with a delay (seconds) not yet applied.</summary>
	public class AudioBuffer
	{
		private readonly Complex[] values;

		public AudioBuffer(Precision frequencies) : this(frequencies, new Complex[frequencies.dcgp().Length], 0)
		{
		}

		public AudioBuffer(Precision frequencies, Complex[] values, double delay)
		{
			Frequencies = frequencies;
			this.values = values;
			Delay = delay;
		}

		public Precision Frequencies { get; }

		public double Delay { get; }

		public Complex this[int index]
		{
			get { return values[index]; }
		}

		public int Count
		{
			get { return values.Length; }
		}

		/// <summary>Frequencies, real and imaginary parts, delay.</summary>
		public void avdc(out Precision frequencies, out double[] real, out double[] imaginary, out double delay)
		{
			frequencies = Frequencies;
			real = values.Select(v => v.Real).ToArray();
			imaginary = values.Select(v => v.Imaginary).ToArray();
			delay = Delay;
		}

		/// <summary>Scales by a gain in dB.</summary>
		public void avdr(double gain)
		{
			var factor = Math.Pow(10, gain / 20);
			for (var i = 0; i < values.Length; i++)
				values[i] *= factor;
		}

		/// <summary>Adds another response on the same frequencies.</summary>
		public void qngr(AudioBuffer other)
		{
			var f = Frequencies.dcgp();
			for (var i = 0; i < values.Length; i++)
				values[i] += other.values[i] * Complex.FromPolarCoordinates(1, -2 * Math.PI * f[i] * (other.Delay - Delay));
		}
	}
}
