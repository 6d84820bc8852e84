/*
 * Tests FilterBank as a chain of response blocks whose product is the bank's response, with
 * per-block flags, a soloed index and global stages, and its save and load through TypeRegistry.
 * Bank builds -6.0206 dB, a 1 ms delay and +6.0206 dB, so the gains cancel and only the delay
 * shows.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using Persistence;
using Serialization;
using SignalFilters;
using Xunit;

namespace Tests.SignalFilters
{
    public class FilterBankTests
    {
        static FilterBank Bank() => new FilterBank(new List<IComplexResponse>
        {
            new GainFilter { Level = new Db(-6.0206) },
            new DelayFilter { Delay = 0.001 },
            new GainFilter { Level = new Db(6.0206) }
        });

        [Fact]
        public void FilterBankChainsBlocksWithBypassSoloAndGlobalStages()
        {
            IFilterModel bank = Bank();
            // At 100 Hz the 1 ms delay is e^(-j·2π·100·0.001) = e^(-j0.2π).
            Complex delay = Complex.Exp(new Complex(0, -2 * Math.PI * 100 * 0.001));
            Assert.True(Complex.Abs(bank.Response(100) - delay) < 1e-4);

            bank.SetFlag(2, true);                       // bypass the +6 dB block
            Assert.Equal(0.5, bank.Response(100).Magnitude, 4);
            Assert.True(bank.GetFlag(2));

            bank.Reset(0);                               // solo the -6 dB block
            Assert.Equal(0, bank.Count());
            Assert.Equal(new Complex(0.5, 0), Round(bank.Response(100)));
            bank.Reset(2);                               // a soloed but bypassed block passes unity
            Assert.Equal(Complex.One, bank.Response(100));
            // Reset(-1) ends the solo and SetFlag(2, false) clears the bypass, so the full chain
            // is back before the global stages are set.
            bank.Reset(-1);
            bank.SetFlag(2, false);

            bank.Bandwidth = 0.0005;                     // global delay
            bank.Shape = new Db(-20);                    // global gain
            // The global 0.5 ms and -20 dB (a factor of 0.1) multiply the chain: 1.5 ms of delay
            // in all, scaled by 0.1.
            Complex expected = delay * Complex.Exp(new Complex(0, -2 * Math.PI * 100 * 0.0005)) * 0.1;
            Assert.True(Complex.Abs(bank.Response(100) - expected) < 1e-4);

            bank.IsNormalized = true;                    // polarity inversion
            Assert.True(Complex.Abs(bank.Response(100) + expected) < 1e-4);

            bank.IsEnabled = true;                       // global bypass: flat
            Assert.Equal(Complex.One, bank.Response(100));
        }

        [Fact]
        public void FilterIndicesOutsideTheBankAreRefused()
        {
            IFilterModel bank = Bank();
            // Flags exist for indices 0 to 2; Reset takes -1 for no solo or 0 to 2.
            Assert.ThrowsAny<Exception>(() => bank.SetFlag(3, true));
            Assert.ThrowsAny<Exception>(() => bank.GetFlag(-1));
            Assert.ThrowsAny<Exception>(() => bank.Reset(-2));
            Assert.ThrowsAny<Exception>(() => bank.Reset(3));
        }

        [Fact]
        public void FilterBankSavesAndLoadsItsBlocksAndFlags()
        {
            FilterRegistry.RegisterAll();
            var bank = Bank();
            bank.SetFlag(1, true);
            bank.Shape = new Db(-20);
            bank.IsNormalized = true;
            var store = new StateStore(new DictionaryStore());
            // The bank is stored under the key Bank in an in-memory DictionaryStore and read back
            // under the same key.
            TypeRegistry.Save(bank, store, new NodeKey("Bank"), new Serialization.SaveContext());
            var loaded = (FilterBank)TypeRegistry.Load(store, new NodeKey("Bank"), new LoadContext());
            Assert.True(loaded.GetFlag(1));
            // Exact equality at 1234 Hz needs the delay's bypass, the -20 dB gain and the
            // inversion all to survive the round trip.
            Assert.Equal(bank.Response(1234), loaded.Response(1234));
        }

        static Complex Round(Complex c) => new Complex(Math.Round(c.Real, 4), Math.Round(c.Imaginary, 4));
    }
}
