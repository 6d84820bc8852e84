/*
 * Checks that the SignalFilters assembly's MEF parts compose and share state. A container built
 * from that assembly is given one shared observable set, its factories build a source group and
 * tracks, and its providers must find each track in the group it was added to. Later steps change
 * a track's input and expect the group's Buffer to record the new state, then build a one-block
 * gain bank directly.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using SignalCore;
using SignalFilters;
using Xunit;

namespace Tests.SignalFilters
{
    public class BindingTests
    {
        [Fact]
        public void ProvidersAndFactoriesBindTracksThroughMef()
        {
            var catalog = new AssemblyCatalog(typeof(global::SignalFilters.FilterFactory).Assembly);
            using (var container = new CompositionContainer(catalog))
            {
                var shared = new global::Core.ObservableSet<IObservable>();
                // Exporting this one instance means every part that imports this collection type
                // receives the same set.
                container.ComposeExportedValue<global::Core.IObservableCollection<IObservable>>(shared);

                ISourceStore group = container.GetExportedValue<SettingsFactory>().Build();
                var magnitude = new Signal(0, 10, 1);
                IPrimarySource primary = container.GetExportedValue<TransferFactory>().Make(magnitude);
                IMeasurable measured = container.GetExportedValue<global::FilterFactory>().Create(new Signal(-1, 1, 0));
                group.Primary.Add(primary);
                group.Secondary.Add(measured);

                // Single fails the test unless the provider's query yields exactly one track.
                Assert.Same(primary, container.GetExportedValue<SecondarySourceProvider>().Query(group).Single());
                Assert.Same(measured, container.GetExportedValue<PrimarySourceProvider>().Query(group).Single());
                // One track in Primary and one in Secondary give a Quaternary count of 2.
                Assert.Equal(2, ((ISourceSet)group).Quaternary.Count);

                // Changing the Signal passed to Make must reach the track and leave exactly that
                // track's State in Buffer.
                magnitude.Value = 4;
                Assert.Equal(4, ((IMagnitudeReading)primary).Magnitude);
                Assert.Equal(new[] { primary.State }, group.Buffer);

                var generator = container.GetExportedValue<ShapedFilterFactory>();
                var shaped = generator.Generate(new ChoiceSetting(new[] { Category.Peak }, Category.Peak),
                    new Signal(20, 20000, 100), new Signal(-12, 12, 0), new Signal(20, 20000, 1000), new Gate(1, 8, 2));
                group.Tertiary.Add(shaped);
                Assert.Same(shaped, container.GetExportedValue<TertiarySourceProvider>().Query(group).Single());
                shaped.Level.Value = 6;
                Assert.Equal(6, ((ILevelReading)shaped).Level);
                // The shaped track's level change is recorded after the earlier entry, so the last
                // element of Buffer is its State.
                Assert.Equal(shaped.State, group.Buffer.Last());

                IFilterModel bank = new ResponseFactory().Assemble(new IComplexResponse[] { new GainFilter { Level = new Db(-6.0206) } });
                // -6.0206 dB is 10^(-6.0206/20) ≈ 0.5000, hence 0.5 to four places.
                Assert.Equal(0.5, bank.Response(1000).Magnitude, 4);
            }
        }

        [Fact]
        public void ChoicesAndShapesAreChecked()
        {
            var choice = new ChoiceSetting(new[] { Category.Peak, Category.Low }, Category.Peak);
            // Generate refuses a choice offering both Peak and Low, where above it accepted one
            // offering only Peak.
            Assert.Throws<ArgumentException>(() => new ShapedFilterFactory().Generate(choice,
                new Signal(0, 1, 0), new Signal(0, 1, 0), new Signal(0, 1, 0), new Gate(0, 1, 0)));

            Assert.Throws<ArgumentException>(() => choice.Value = Category.High);
            choice.SetValue(Category.Low);
            Assert.Equal(Category.Low, choice.Value);
            // SetValue does not throw for Mid, which is not an option, as the setter does for
            // High; it moves Value from Low to Peak, which here is both the first option and the
            // default.
            choice.SetValue(Category.Mid);
            Assert.Equal(Category.Peak, choice.Value);
            // The default must be one of the options.
            Assert.Throws<ArgumentException>(() => new ChoiceSetting(new[] { Category.Low }, Category.Peak));
        }
    }
}
