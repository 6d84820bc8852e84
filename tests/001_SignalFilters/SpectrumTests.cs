/*
 * Tests frequency axes, spectrum arithmetic and conversions, the Fourier transform pair, response
 * synthesis, extending a response to a wider range, smoothing, deconvolution and interpolation.
 * Curve builds an unwrapped magnitude-and-phase response from parallel arrays, one amplitude and
 * one phase per frequency.
 */
using System;
using System.Linq;
using System.Numerics;
using SignalFilters;
using Xunit;

namespace Tests.SignalFilters
{
    public class SpectrumTests
    {
        /// <summary>
        /// amp and phase must be at least as long as f, since they are read at each of its
        /// positions.
        /// </summary>
        static UnwrappedMagPhaseTransferFunction Curve(double[] f, double[] amp, double[] phase)
        {
            return new UnwrappedMagPhaseTransferFunction(new FrequencySet(f),
                f.Select((_, i) => new UnwrappedAmplitudePhase(new Amplitude(amp[i]), new PhaseUnwrapped(phase[i]))).ToArray());
        }

        [Fact]
        public void FrequencyAxesCheckOrderAndDetectSpacing()
        {
            // Equal steps give Linear, equal ratios give Logarithmic, and neither, as in 10, 20,
            // 1000, gives Stepped.
            Assert.Equal(Spacing.Linear, new FrequencySet(new[] { 0.0, 100, 200, 300 }).Spacing);
            Assert.Equal(Spacing.Logarithmic, new FrequencySet(new[] { 10.0, 100, 1000 }).Spacing);
            Assert.Equal(Spacing.Stepped, new FrequencySet(new[] { 10.0, 20, 1000 }).Spacing);
            // Frequencies must rise strictly and may not be negative; 0 itself is allowed, as the
            // linear set above shows.
            Assert.ThrowsAny<Exception>(() => new FrequencySet(new[] { 10.0, 10 }));
            Assert.ThrowsAny<Exception>(() => new FrequencySet(new[] { -1.0, 10 }));

            var linear = new LinearFrequencySet(0, 50, 5);
            // LinearFrequencySet(0, 50, 5) is 0, 50, 100, 150, 200.
            Assert.Equal(200, linear[4]);
            Assert.True(linear.Matches(new FrequencySet(new[] { 0.0, 50, 100, 150, 200 })));

            var third = LogFrequencySet.CreatePreset30();
            Assert.Equal(30, third.Count);
            // Thirty third-octave points with 1000 Hz at index 16 run from 1000/2^(16/3) ≈ 24.8 Hz
            // to 1000·2^(13/3) ≈ 20.2 kHz.
            Assert.Equal(Math.Pow(2, 1 / 3.0), third[11] / third[10], 9);
            Assert.Equal(1000, third[16], 6);
        }

        [Fact]
        public void SpectraConvertAndCombine()
        {
            var f = new FrequencySet(new[] { 100.0, 200, 400 });
            var a = ComplexSpectrum.CreateUnitSpectrum(f);
            a[1] = new Complex(0, 2);
            var sum = a + a;
            Assert.Equal(new Complex(0, 4), sum[1]);
            Assert.Equal(Complex.Zero, (a - a)[2]);
            // In the implicit conversions, j2 has amplitude 2 and phase π/2.
            AmplitudeSpectrum amplitude = a;
            Assert.Equal(2, amplitude[1].Value);
            MagPhaseSpectrum magPhase = a;
            Assert.Equal(Math.PI / 2, magPhase[1].Phase.Radians, 9);

            // the measured transfer function is output / input
            var input = ComplexSpectrum.CreateUnitSpectrum(f);
            input[0] = new Complex(2, 0);
            // The constructor takes input, then output: index 0 is 1/2 = 0.5, index 1 is j2/1,
            // whose square is -4; filtering the unit spectrum by tf leaves tf.
            var tf = new TransferFunction(input, a);
            Assert.Equal(new Complex(0.5, 0), tf[0]);
            Assert.Equal(new Complex(-4, 0), (tf * tf)[1]);
            var filtered = ComplexSpectrum.CreateUnitSpectrum(f);
            filtered.ApplyFilter(tf);
            Assert.Equal(tf[1], filtered[1]);

            // unwrapping continues the phase past ±π
            var turning = new TransferFunction(new LinearFrequencySet(0, 100, 8),
                Enumerable.Range(0, 8).Select(i => Complex.FromPolarCoordinates(1, -1.0 * i)).ToArray());
            // The phases 0, -1, ..., -7 rad pass -π at i = 4, where a wrapped value would read 2π
            // - 4 ≈ 2.28; unwrapped, the last point stays at -7.
            var unwrapped = turning.ToMagPhase(out double delay);
            Assert.Equal(-7.0, unwrapped[7].Phase.Radians, 6);
        }

        [Fact]
        public void FourierTransformGoesBothWaysAndSynthesizes()
        {
            var rate = new SampleRate(48000);
            var ir = new ImpulseResponse(rate, new[] { 0.5, 1, -0.25, 0, 0.125, 0, 0, 0 });
            TransferFunction tf = FourierTransform.Inverse(ir);
            // Eight real samples give 8/2 + 1 = 5 bins spaced 48000/8 = 6000 Hz, the last at 24000
            // Hz; bin 0 is the sample sum 0.5 + 1 - 0.25 + 0.125 = 1.375.
            Assert.Equal(5, tf.Count);
            Assert.Equal(24000, tf.Frequencies[4]);
            Assert.Equal(1.375, tf[0].Real, 9);
            // an impulse at n=3 transforms to the 3-sample delay's e^(-jwt)
            var shifted = FourierTransform.Inverse(new ImpulseResponse(rate, new double[] { 0, 0, 0, 1, 0, 0, 0, 0 }));
            // Bin 1 is 6000 Hz, and 3 samples at 48 kHz turn it by e^(-j·2π·6000·3/48000) =
            // e^(-j3π/4), with imaginary part ≈ -0.707.
            Assert.Equal(new DelayFilter { Delay = 3 / 48000.0 }.Response(6000).Imaginary, shifted[1].Imaginary, 9);

            // Forward undoes Inverse, giving back eight samples at the original rate, equal to
            // nine places.
            ImpulseResponse back = FourierTransform.Forward(tf);
            Assert.Equal(48000, back.Rate.Hertz);
            for (int i = 0; i < 8; i++)
                Assert.Equal(ir[i], back[i], 9);

            // a flat magnitude with zero phase synthesizes a unit impulse
            var flat = Curve(new[] { 10.0, 1000, 20000 }, new[] { 1.0, 1, 1 }, new[] { 0.0, 0, 0 });
            ImpulseResponse synthesized = ResponseSynthesizer.Synthesize(flat, 16, rate);
            Assert.Equal(16, synthesized.Length);
            Assert.Equal(1, synthesized[0], 6);
            // Flat magnitude with zero phase puts 1 at sample 0 and nothing elsewhere, checked at
            // sample 5.
            Assert.Equal(0, synthesized[5], 6);
            // a phase falling as a delay of 3 samples synthesizes a peak at sample 3
            var delayed = Curve(new[] { 10.0, 1000, 20000 }, new[] { 1.0, 1, 1 }, new[] { 10.0, 1000, 20000 }.Select(f => -2 * Math.PI * f * 3 / 48000).ToArray());
            // A phase of -2πf·3/48000 is a 3-sample delay, so the 1 moves to sample 3.
            Assert.Equal(1, ResponseSynthesizer.Synthesize(delayed, 16, rate)[3], 6);

            Assert.ThrowsAny<Exception>(() => FourierTransform.Forward(new TransferFunction(new FrequencySet(new[] { 10.0, 100, 1000 }))));
        }

        [Fact]
        public void ResponsesAdaptToAnotherFrequencyRange()
        {
            var curve = Curve(new[] { 100.0, 200, 400 }, new[] { 2.0, 4, 8 }, new[] { 0.0, -1, -2 });
            var target = new FrequencySet(new[] { 50.0, 800 });

            // Five points means the two target ends join the three measured ones; 50 Hz outside
            // the curve gets amplitude 0, and index 2 holds 200 Hz's amplitude 4.
            var padded = OperationFactory.CreateZeroPadding().Design(curve, target);
            Assert.Equal(5, padded.Count);
            Assert.Equal(0, padded[0].Amplitude.Value);
            Assert.Equal(4, padded[2].Amplitude.Value);

            // Extrusion holds the edge values: 50 Hz takes 100 Hz's amplitude 2, and 800 Hz takes
            // 400 Hz's amplitude 8 and phase -2.
            var extruded = OperationFactory.CreateBoundaryExtrusion().Design(curve, target);
            Assert.Equal(2, extruded[0].Amplitude.Value);
            Assert.Equal(8, extruded[4].Amplitude.Value);
            Assert.Equal(-2, extruded[4].Phase.Radians);

            // The curve doubles in amplitude and loses 1 rad per octave; extrapolating it must go
            // beyond the edge values at both ends.
            var extrapolated = OperationFactory.CreateLevelPhaseExtrapolation().Design(curve, target);
            Assert.True(extrapolated[4].Amplitude.Value > 8 && extrapolated[0].Amplitude.Value < 2);
            Assert.True(extrapolated[4].Phase.Radians < -2);

            // applying a designer samples the adapted response at the wanted frequencies
            var applier = new ResponseApplier(OperationFactory.CreateBoundaryExtrusion());
            var tf = new TransferFunction(new FrequencySet(new[] { 100.0, 200, 400 }), new[] { new Complex(2, 0), new Complex(4, 0), new Complex(8, 0) });
            // Analyze extends the response with the given designer and samples it at 50, 200 and
            // 800 Hz; overflow is not checked here.
            var applied = applier.Analyze(tf, new FrequencySet(new[] { 50.0, 200, 800 }), out double overflow);
            Assert.Equal(2, applied[0].Magnitude, 6);
            Assert.Equal(8, applied[2].Magnitude, 6);
        }

        [Fact]
        public void SmoothingAndSpectralTools()
        {
            var kernel = new RectangularKernel(3);
            Assert.Equal(-1, kernel.Count);
            Assert.Equal(1, kernel.Capacity);

            var f = new FrequencySet(Enumerable.Range(1, 7).Select(i => 100.0 * i).ToArray());
            var level = new LevelLogFreqTransferFunction(f);
            for (int i = 0; i < 7; i++) level[i] = new Db(i == 3 ? 9 : 0);
            var smoothed = PhaseSmoother.Smooth(level, kernel);
            // The 9 dB spike at index 3, averaged over three points, gives 9/3 = 3 dB at index 3
            // and at its neighbour 2, while index 0 is out of reach and stays 0.
            Assert.Equal(3, smoothed[2].Decibels, 6);
            Assert.Equal(3, smoothed[3].Decibels, 6);
            Assert.Equal(0, smoothed[0].Decibels, 6);

            var a = ComplexSpectrum.CreateUnitSpectrum(f);
            var b = ComplexSpectrum.CreateUnitSpectrum(f);
            b[2] = new Complex(0, 2);
            // Deconvolve(a, b) divides b by the unit spectrum a, leaving j2; spectra on different
            // axes are refused.
            Assert.Equal(new Complex(0, 2), SpectrumDeconvolver.Deconvolve(a, b)[2]);
            Assert.ThrowsAny<Exception>(() => SpectrumDeconvolver.Deconvolve(a, ComplexSpectrum.CreateUnitSpectrum(new FrequencySet(new[] { 1.0 }))));

            var coarse = new AmplitudeSpectrum(new FrequencySet(new[] { 100.0, 300 }));
            coarse[0] = new Amplitude(1);
            coarse[1] = new Amplitude(3);
            var fine = new AmplitudeSpectrum(new FrequencySet(new[] { 50.0, 200, 400 }));
            LinearInterpolator.Interpolate(coarse, fine);
            // 200 Hz, midway between 100 and 300 Hz, gets 2; 50 Hz and 400 Hz lie outside and take
            // the nearest edge values, 1 and 3.
            Assert.Equal(new[] { 1.0, 2, 3 }, new[] { fine[0].Value, fine[1].Value, fine[2].Value });

            var curve = Curve(new[] { 100.0, 1000 }, new[] { 1.0, 10 }, new[] { 0.0, -1 });
            var sampled = SpectrumSampler.Sample(new LogInterpolator(curve), new FrequencySet(new[] { 550.0 }));
            // 550 Hz lies halfway between 100 and 1000 Hz on a linear axis, and √10 ≈ 3.162 is the
            // geometric mean of 1 and 10, so the amplitude is interpolated on a log scale over
            // linear frequency.
            Assert.Equal(Math.Sqrt(10), sampled[0].Amplitude.Value, 3);
        }
    }
}
