/*
 * Checks each filter block's complex response against closed-form values, the factory's prototype
 * models evaluated on a three-point axis, the order tables and the setters' range checks.
 */
using System;
using System.Numerics;
using SignalFilters;
using Xunit;

namespace Tests.SignalFilters
{
    public class FilterTests
    {
        const double Tol = 1e-6;

        [Fact]
        public void FilterBlocksGiveTheirFrequencyResponse()
        {
            var hp = new ButterworthHighPassFilter { CriticalFrequency = 1000, Order = 2 };
            // A second-order Butterworth is 1/√2 (-3 dB) at its critical frequency; two decades
            // into the stop band it falls about 40 dB per decade, to about 1e-4, below the 1e-3
            // bound.
            Assert.Equal(Math.Sqrt(0.5), hp.Response(1000).Magnitude, 6);
            Assert.True(hp.Response(10).Magnitude < 1e-3 && Math.Abs(hp.Response(100000).Magnitude - 1) < 1e-3);

            var lp = new ButterworthLowPassFilter { CriticalFrequency = 1000, Order = 2 };
            Assert.Equal(Math.Sqrt(0.5), lp.Response(1000).Magnitude, 6);
            Assert.True(lp.Response(100000).Magnitude < 1e-3 && Math.Abs(lp.Response(10).Magnitude - 1) < 1e-3);

            var peak = new PeakSymmetricFilter { CenterFrequency = 1000, QualityFactor = 2, Gain = new Db(6) };
            // +6 dB is 10^(6/20) ≈ 1.995 at the centre; two decades below, the peak is flat to two
            // places.
            Assert.Equal(Math.Pow(10, 6 / 20.0), peak.Response(1000).Magnitude, 6);
            Assert.Equal(1, peak.Response(10).Magnitude, 2);

            var low = new LowShelfFilter { ShelvingFrequency = 1000, Gain = new Db(6) };
            var high = new HighShelfFilter { ShelvingFrequency = 1000, Gain = new Db(6) };
            // The low shelf applies its gain far below the shelving frequency and is unity far
            // above; the high shelf is the mirror image.
            Assert.Equal(Math.Pow(10, 6 / 20.0), low.Response(1).Magnitude, 2);
            Assert.Equal(1, low.Response(1e6).Magnitude, 2);
            Assert.Equal(1, high.Response(1).Magnitude, 2);
            Assert.Equal(Math.Pow(10, 6 / 20.0), high.Response(1e6).Magnitude, 2);

            var delay = new DelayFilter { Delay = 0.001 };
            // 250 Hz through 1 ms is a quarter turn, e^(-jπ/2) = -j; this comparison is exact, not
            // within a tolerance.
            Assert.Equal(Complex.Exp(new Complex(0, -2 * Math.PI * 250 * 0.001)), delay.Response(250));

            var gain = new GainFilter { Level = new Db(-6) };
            // -6 dB is 10^(-0.3) ≈ 0.501, not exactly 0.5.
            Assert.Equal(Math.Pow(10, -6 / 20.0), gain.Response(123).Magnitude, 6);
        }

        [Fact]
        public void NegativePeakGainCutsByTheReciprocal()
        {
            var peak = new PeakSymmetricFilter { CenterFrequency = 500, QualityFactor = 4, Gain = new Db(-12) };
            // -12 dB at the centre is 10^(-0.6) ≈ 0.251, the reciprocal of the 3.98 that +12 dB
            // gives.
            Assert.Equal(Math.Pow(10, -12 / 20.0), peak.Response(500).Magnitude, 6);
        }

        [Fact]
        public void FactoryCalculatorsEvaluateThePrototypes()
        {
            var factory = new global::SignalFilters.FilterFactory();
            // The axis is 1 Hz, the 1000 Hz critical frequency and 1 MHz, three decades each side.
            var f = new[] { 1.0, 1000.0, 1e6 };
            // Magnitude = high pass, Phase = low pass
            Assert.Equal(Math.Sqrt(0.5), factory.CreateMagnitudeModel(ResponseKind.Magnitude, Sequence.Zeroth, 2, 1000).Evaluate(f)[1].Magnitude, 6);
            Assert.Equal(1, factory.CreatePhaseModel(ResponseKind.Magnitude, Sequence.Zeroth, 2, 1000).Evaluate(f)[0].Magnitude, 4);
            // the all-pass keeps unit magnitude and turns the phase: order 1 at f0 gives -j
            var allPass = factory.CreateGroupDelayModel(ResponseKind.Attenuation, Sequence.Zeroth, 1, 1000, 1).Evaluate(f);
            Assert.All(allPass, c => Assert.Equal(1, c.Magnitude, 9));
            Assert.Equal(-Math.PI / 2, allPass[1].Phase, 9);
            // 10^0.5 ≈ 3.162 is +10 dB, matching the last argument: the Chebyshev model reaches it
            // at 1 MHz, the inverse Chebyshev at 1 Hz.
            Assert.Equal(Math.Pow(10, 0.5), factory.CreateChebyshevModel(1000, 1, 10).Evaluate(f)[2].Magnitude, 3);
            Assert.Equal(Math.Pow(10, 0.5), factory.CreateInverseChebyshevModel(1000, 1, 10).Evaluate(f)[0].Magnitude, 3);
            Assert.Equal(Math.Pow(10, 0.5), factory.CreateSummedModel(2, 1000, 1, 10).Evaluate(f)[1].Magnitude, 6);
            // With -10 as the last argument the gain-sum model gives 10^-0.5 ≈ 0.316, that is -10
            // dB, at 1000 Hz.
            Assert.Equal(Math.Pow(10, -0.5), factory.CreateGainSumModel(2, 1000, 1, -10).Evaluate(f)[1].Magnitude, 6);
            // squared kinds square the response
            var squared = factory.CreatePhaseModel(ResponseKind.GroupDelay, Sequence.Zeroth, 4, 1000).Evaluate(f)[1];
            var single = factory.CreatePhaseModel(ResponseKind.Magnitude, Sequence.Zeroth, 2, 1000).Evaluate(f)[1];
            // GroupDelay at order 4 must equal the Magnitude kind at order 2 squared, compared
            // exactly.
            Assert.Equal(single * single, squared);
        }

        [Fact]
        public void OrderTablesListWhatEachKindAllows()
        {
            // GroupDelay under MinusOne allows only the even orders 2 to 8.
            Assert.Equal(new[] { 2, 4, 6, 8 }, global::SignalFilters.FilterFactory.LookupEntries(Grade.MinusOne, ResponseKind.GroupDelay));
            Assert.Equal(new[] { 1, 2 }, global::SignalFilters.FilterFactory.LookupEntries(Grade.MinusTwo, ResponseKind.Attenuation));
            Assert.Equal(new[] { ResponseKind.Attenuation }, global::SignalFilters.FilterFactory.LookupShapes(Grade.Zero));
            Assert.Equal(3, global::SignalFilters.FilterFactory.LookupKinds(ResponseKind.Phase).Length);
            // a kind the scale does not offer is refused
            Assert.Throws<InvalidOperationException>(() => global::SignalFilters.FilterFactory.LookupEntries(Grade.PlusTwo, ResponseKind.Magnitude));
            // and the phase kind has no table row beyond order 8
            Assert.ThrowsAny<Exception>(() => new global::SignalFilters.FilterFactory().CreatePhaseModel(ResponseKind.Phase, Sequence.Zeroth, 9, 1000).Evaluate(new[] { 1.0 }));
        }

        [Fact]
        public void FilterSettersRefuseInvalidValues()
        {
            // The object initializer runs the setter, so the throw comes from assigning Order 0 or
            // a negative critical frequency.
            Assert.ThrowsAny<Exception>(() => new ButterworthHighPassFilter { Order = 0 });
            Assert.ThrowsAny<Exception>(() => new ButterworthLowPassFilter { CriticalFrequency = -1 });
        }
    }
}
