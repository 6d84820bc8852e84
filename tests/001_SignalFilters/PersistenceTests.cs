/*
 * Round-trips filters, impulse responses and transfer functions through TypeRegistry and an
 * in-memory StateStore. It also checks octave-band labels, fitted series, absorption coefficients,
 * and impulse-response resizing and scaling.
 */
using System;
using System.Linq;
using System.Numerics;
using Persistence;
using Serialization;
using SignalFilters;
using Xunit;
using SaveContext = Serialization.SaveContext;

namespace Tests.SignalFilters
{
    public class PersistenceTests
    {
        /// <summary>
        /// Each call registers the filter types again, saves item under the key Item in a fresh
        /// store and loads it back as T.
        /// </summary>
        static T RoundTrip<T>(IDescribable item) where T : class
        {
            FilterRegistry.RegisterAll();
            var store = new StateStore(new DictionaryStore());
            TypeRegistry.Save(item, store, new NodeKey("Item"), new SaveContext());
            return (T)(object)TypeRegistry.Load(store, new NodeKey("Item"), new LoadContext());
        }

        [Fact]
        public void PersistableTypesSaveAndLoadThrough010()
        {
            var peak = RoundTrip<PeakSymmetricFilter>(new PeakSymmetricFilter { CenterFrequency = 250, QualityFactor = 3, Gain = new Db(-4) });
            Assert.Equal(250, peak.CenterFrequency);
            Assert.Equal(-4, peak.Gain.Decibels);
            // -4 dB is 10^(-0.2) ≈ 0.631 at the centre frequency.
            Assert.Equal(Math.Pow(10, -0.2), peak.Response(250).Magnitude, 6);
            // a stored peak without a gain entry loads flat, as the constructor makes it
            var older = new PeakSymmetricFilter();
            older.Deserialize(new StateStore(new DictionaryStore()), new NodeKey("Older"), new LoadContext());
            Assert.Equal(1, older.Response(1000).Magnitude, 6);

            var ir = RoundTrip<ImpulseResponse>(new ImpulseResponse(new SampleRate(44100), new[] { 1.0, -0.5 }));
            Assert.Equal(44100, ir.Rate.Hertz);
            Assert.Equal(-0.5, ir[1]);

            // The linear axis from 0 in steps of 10 with three points ends at 20; assigning the
            // TransferFunction to a MagPhaseTransferFunction goes through an implicit conversion.
            MagPhaseTransferFunction tf = (new TransferFunction(new LinearFrequencySet(0, 10, 3), new[] { Complex.One, new Complex(0, 2), -Complex.One }));
            var loaded = RoundTrip<MagPhaseTransferFunction>(tf);
            Assert.Equal(20, loaded.Frequencies[2]);
            // The value j2 has amplitude 2.
            Assert.Equal(2, loaded[1].Amplitude.Value, 12);

            var shelf = RoundTrip<LowShelfFilter>(new LowShelfFilter { ShelvingFrequency = 80, Gain = new Db(3) });
            Assert.Equal(80, shelf.ShelvingFrequency);
        }

        [Fact]
        public void NullSavesAsNullAndMissingEntriesFail()
        {
            var store = new StateStore(new DictionaryStore());
            TypeRegistry.Save(null, store, new NodeKey("Nothing"), new SaveContext());
            // A null saved under a key loads as null, while a key never written throws.
            Assert.Null(TypeRegistry.Load(store, new NodeKey("Nothing"), new LoadContext()));
            Assert.ThrowsAny<Exception>(() => TypeRegistry.Load(store, new NodeKey("Missing"), new LoadContext()));
        }

        [Fact]
        public void OctaveLabelsSeriesAndAbsorption()
        {
            var label = new FractionalOctaveBands().BuildPoles(1260, 3);
            // At thirds, 1260 Hz snaps to the nominal 1250 band; Label switches to kHz while
            // HertzText stays in Hz.
            Assert.Equal("1250", label.Value);
            Assert.Equal("1250 Hz", label.HertzText);
            Assert.Equal("1.25 kHz", label.Label);
            Assert.Equal("1.25k", label.ShortLabel);
            // 62 Hz at whole octaves gives the 63 Hz band, and 2440 Hz at 1/24 octave gives 2430.
            Assert.Equal("63 Hz", new FractionalOctaveBands().BuildPoles(62, 1).Label);
            Assert.Equal("2430", new FractionalOctaveBands().BuildPoles(2440, 24).Value);

            var f = new FrequencySet(new[] { 125.0, 250 });
            var values = new[] { 0.1, 0.2 };
            var series = new SeriesFactory().FitSamples(f, values);
            values[0] = 9;
            // FitSamples keeps its own copy, so changing the array afterwards still leaves 0.1;
            // the series is indexed both by position and by frequency in Hz.
            Assert.Equal(0.1, series[0]);
            Assert.Equal(0.2, series[250.0]);

            var absorption = new AbsorptionCoefficients(f, new[] { 0.3, 1.0 });
            // Coefficients lie in 0 to 1 with both ends allowed: 0 is accepted here and 1.0 in the
            // constructor, while 1.5 throws and leaves the old 1.0 in place.
            absorption[0] = 0;
            Assert.Throws<ArgumentException>(() => absorption[1] = 1.5);
            Assert.Equal(1.0, absorption[1]);
            Assert.Throws<ArgumentException>(() => new AbsorptionCoefficients(f, new[] { -0.1, 0.5 }));
        }

        [Fact]
        public void ImpulseResponsesResizeAndScale()
        {
            var ir = new ImpulseResponse(new SampleRate(48000), new[] { 1.0, 0.5, 0.25 });
            // Resize returns a new response, padded with zeros or cut short; ir keeps its three
            // samples, so scaling by 2 later turns 0.5 into 1.0.
            var longer = ir.Resize(5);
            Assert.Equal(new[] { 1.0, 0.5, 0.25, 0, 0 }, Enumerable.Range(0, 5).Select(i => longer[i]));
            Assert.Equal(2, ir.Resize(2).Length);
            ir.Scale(2);
            Assert.Equal(1.0, ir[1]);
            // -6.0206 dB halves 1.0 to 0.5.
            ir.ScaleBy(new Db(-6.0206));
            Assert.Equal(0.5, ir[1], 4);
            // A zero-length response and a zero sample rate are refused.
            Assert.ThrowsAny<Exception>(() => new ImpulseResponse(new SampleRate(48000), 0));
            Assert.ThrowsAny<Exception>(() => new SampleRate(0));
        }
    }
}
