// The frequency band table the advanced settings editor reads its range from: the third-octave set is 001's
// LogFrequencySet.CreatePreset30 (30 bands, 3 an octave, 1 kHz at band 16: 24.8 Hz to 20.2 kHz), its labels
// are the preferred band frequencies of 001's FractionalOctaveBands ("63 Hz", "1.25 kHz", "16 kHz").
using System;
using SignalFilters;

public static class FrequencyScales
{
	public enum ScaleKind
	{
		ThirdOctave
	}

	public static FrequencyBandTable Create(ScaleKind kind)
	{
		return new FrequencyBandTable(LogFrequencySet.CreatePreset30(), 3);
	}
}

public interface IFrequencyScale
{
	/// <summary>The frequency of a band, in Hz.</summary>
	double GetFrequency(int index);

	/// <summary>A band's text: its preferred (nominal) frequency or the exact one, with or without the unit.</summary>
	string GetLabel(int index, bool nominal, bool withUnit);
}

public class FrequencyBandTable : IFrequencyScale
{
	private readonly LogFrequencySet bands;
	private readonly int bandsPerOctave;

	public FrequencyBandTable(LogFrequencySet bands, int bandsPerOctave)
	{
		this.bands = bands;
		this.bandsPerOctave = bandsPerOctave;
	}

	/// <summary>The number of bands.</summary>
	public int Count => bands.Count;

	/// <summary>The index of the band nearest to a frequency on the log scale.</summary>
	public int NearestIndex(double frequency)
	{
		int nearest = 0;
		for (int index = 1; index < bands.Count; index++)
		{
			if (Math.Abs(Math.Log(frequency / bands[index])) < Math.Abs(Math.Log(frequency / bands[nearest])))
			{
				nearest = index;
			}
		}
		return nearest;
	}

	double IFrequencyScale.GetFrequency(int index)
	{
		return bands[index];
	}

	string IFrequencyScale.GetLabel(int index, bool nominal, bool withUnit)
	{
		if (!nominal)
		{
			string hz = bands[index].ToString("0.#", System.Globalization.CultureInfo.InvariantCulture);
			return withUnit ? hz + " Hz" : hz;
		}
		FrequencyLabel label = new FractionalOctaveBands().BuildPoles(bands[index], bandsPerOctave);
		return withUnit ? label.Label : label.ShortLabel;
	}
}
