/*
 * Runs whole optimisations end to end on a small scene. Venue builds that scene and WaitFor polls
 * until a run settles. WindowThread queues callbacks posted through the synchronization context
 * and runs them only while pumped. Options supplies one reference receiver, and Messages collects
 * trace output. Each test composes a container, creates a run through a factory, starts it, waits,
 * and then checks the result spectra or the status objects. The class is in a collection with
 * parallelisation disabled, so no other test runs while these do.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using BRASATRA.Simulation.SoundSystemOptimization;
using SignalFilters;
using Xunit;

namespace Tests.jalverix
{
    /// <summary>A venue made here: a target floor (x 5..15) and an avoid area (x 16..20) ahead of one column of channels.</summary>
    class Venue
    {
        public readonly ReceiverAreasDataObject Areas = new ReceiverAreasDataObject();
        public readonly TargetInfosDataObject Inputs = new TargetInfosDataObject();
        public readonly FilterChannelGroupsDataObject Groups = new FilterChannelGroupsDataObject();
        public readonly SimulationModel Model = new SimulationModel();
        public readonly RunSettingsDataObject RunSettings = new RunSettingsDataObject();
        public readonly OptimizationSettings2 Settings = new OptimizationSettings2();
        /// <summary>
        /// The checks below rely on seven bins here. They loop i &lt; 7 and compare bin 0 with bin
        /// 6 as 100 Hz against 1 kHz.
        /// </summary>
        public readonly IFrequencyList Frequencies = new LogFrequencySet(100, 1000, 7);

        /// <summary>
        /// Channels stand in a column above the origin, starting at height 3, with spacing between
        /// them; a spacing of 0 puts them all in one place. Each channel gets a unit spectrum, one
        /// receiver position, and a source position in the model under its id. All of them go into
        /// one group named groupName.
        /// </summary>
        public Venue(int channels, string groupName, double spacing = 0.2)
        {
            AddArea(AreaKind.Target, 5, 15, 0);
            AddArea(AreaKind.Avoid, 16, 20, 2);
            var members = new List<ChannelInfo>();
            for (int i = 0; i < channels; i++)
            {
                var channel = new ChannelInfo(new global::Core.UniqueId(), ComplexSpectrum.CreateUnitSpectrum(Frequencies));
                var position = new global::Core.Vector3(0, 0, 3 + spacing * i);
                channel.Positions.Add(new ReceiverPosition { Position = position });
                Model.SourcePositions[channel.Id] = position;
                members.Add(channel);
            }
            Groups.Groups.Add(new ReceiverSetFactory().CreateReceiverSet(members, groupName));
        }

        /// <summary>
        /// Builds a rectangle from x0 to x1 by y -5 to 5 at height z, split into triangles (a,b,c)
        /// and (a,c,d). The same surface goes into Areas and into a target entry of the given kind.
        /// </summary>
        void AddArea(AreaKind kind, double x0, double x1, double z)
        {
            global::Core.Vector3 a = new global::Core.Vector3(x0, -5, z), b = new global::Core.Vector3(x1, -5, z), c = new global::Core.Vector3(x1, 5, z), d = new global::Core.Vector3(x0, 5, z);
            var surface = new AreaSurface(new[] { new global::Geometry.Triangle2(a, b, c), new global::Geometry.Triangle2(a, c, d) });
            Areas.Areas.Add(surface);
            Inputs.TargetInfos.Add(new DataSource { AreaType = kind, Geometry = surface, RelativeTargetLevel = new Db(0), LevelDecreaseFromFrontToBack = new Db(3), ChannelGroupWeights = { 1 }, Height = new global::Core.BoundedDouble(0, 100, 1) });
        }

        /// <summary>
        /// Polls every 20 ms. On each pass it drains the WindowThread queue and the WinForms
        /// message queue, so posted work can run on this thread. It fails after 60 s.
        /// </summary>
        public static void WaitFor(Func<bool> condition)
        {
            var clock = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(clock.Elapsed.TotalSeconds < 60, "the run did not finish");
                WindowThread.Pump();
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(20);
            }
        }
    }

    /// <summary>The thread that makes a run stands for the program's window thread: the GUI actions posted to it
    /// run there while WaitFor pumps, not on pool threads beside the run's own construction.</summary>
    class WindowThread : SynchronizationContext
    {
        /// <summary>
        /// A concurrent queue, because worker threads may Post while Pump drains on the test
        /// thread.
        /// </summary>
        readonly System.Collections.Concurrent.ConcurrentQueue<Action> posted = new System.Collections.Concurrent.ConcurrentQueue<Action>();

        /// <summary>
        /// Post only queues the callback. It runs later on whichever thread calls Pump.
        /// </summary>
        public override void Post(SendOrPostCallback callback, object state) => posted.Enqueue(() => callback(state));

        public static void Pump()
        {
            // Does nothing unless the calling thread's current context is a WindowThread. It
            // drains until the queue is empty, including callbacks queued while draining.
            if (Current is WindowThread thread)
                while (thread.posted.TryDequeue(out Action action))
                    action();
        }
    }

    class Options : IOptimizationOptions
    {
        /// <summary>
        /// The one receiver sits at (10,0,1.2), above the target floor (x 5..15). The events below
        /// are never raised.
        /// </summary>
        public IList<Receiver> ReferenceReceivers { get; } = new List<Receiver> { new Receiver { Label = "FOH", Location = new global::Core.Vector3(10, 0, 1.2) } };
        public int SelectedReferenceReceiverIndex { get; set; }
        public event Action<IList<Receiver>> ReferenceReceiversAdded;
        public event Action<IList<Receiver>> ReferenceReceiversRemoved;
        public event Action ReferenceReceiversReset;
        public event Action SelectedReferenceReceiverChanged;
    }

    /// <summary>
    /// Writes may come from other threads, so Lines is locked here, and WaitFor reads it under the
    /// same lock.
    /// </summary>
    class Messages : TraceListener
    {
        public readonly List<string> Lines = new List<string>();
        public override void Write(string message) { lock (Lines) Lines.Add(message); }
        public override void WriteLine(string message) => Write(message);
    }

    /// <summary>The native optimiser library (Nelson_Dll) holds one process-wide state, as the real one does;
    /// other parts' tests use it too, so the runs here share the process with no other test.</summary>
    [CollectionDefinition("005 native library", DisableParallelization = true)]
    public class NativeLibraryCollection { }

    [Collection("005 native library")]
    public class RunTests
    {
        /// <summary>
        /// Composes a new container on each call; tests dispose it with using.
        /// </summary>
        static CompositionContainer Container() => global::App.Program.Compose();

        /// <summary>
        /// Flattens each result area into an array of its complex values, in the order of
        /// Results.Values. The cast assumes each value is an AreaWrapper.
        /// </summary>
        static IList<System.Numerics.Complex[]> Spectra(IRunSettings settings) =>
            settings.Results.Values.Select(area => { var s = ((AreaWrapper)area).Area; return Enumerable.Range(0, s.Count).Select(i => s[i]).ToArray(); }).ToList();

        [Fact]
        public void FlexibleRunPlacesSurfaceReceiversWhenEveryTriangleHoldsAWholeCount()
        {
            var venue = new Venue(2, "Column");
            // The floor splits into four triangles of 25 m², two receivers each at this density.
            venue.Settings.ReceiverDistributionMode = DistributionMode.Surface;
            venue.Settings.ReceiverSurfaceDensity = 0.08;
            using (var container = Container())
            {
                IOptimizationViewModel run = container.GetExportedValue<FlexibleOptimizerFactory>().CreateRun(venue.Inputs, venue.Areas, new Options(), venue.Groups, venue.Model, new SimulationEngine(), venue.RunSettings, venue.Settings);
                venue.Model.Refresh();
                run.StartComputation();
                // Done when the computation is Ready, the run settings are Valid, and there is one
                // result per channel, two here.
                Venue.WaitFor(() => run.GetOptimizationResult().State == ComputationStates.Ready && venue.RunSettings.State == DataObjectState.Valid && venue.RunSettings.Results.Count == 2);
            }
        }

        [Fact]
        public void FlexibleRunGivesOneSpectrumPerChannelInEveryNormalisationMode()
        {
            var venue = new Venue(2, "Column");
            using (var container = Container())
            {
                IOptimizerFactory factory = container.GetExportedValue<FlexibleOptimizerFactory>();
                Assert.Equal("Flexible Optimizer", factory.DisplayName);
                IOptimizationViewModel run = factory.CreateRun(venue.Inputs, venue.Areas, new Options(), venue.Groups, venue.Model, new SimulationEngine(), venue.RunSettings, venue.Settings);
                // The host's model tells of itself once ready: the reference receiver's response (for the
                // mode that retains it) is simulated from then on.
                venue.Model.Refresh();
                run.StartComputation();
                // Kept as a delegate, because each mode change below waits on it again.
                Func<bool> done = () => run.GetOptimizationResult().State == ComputationStates.Ready && venue.RunSettings.State == DataObjectState.Valid && venue.RunSettings.Results.Count == 2;
                Venue.WaitFor(done);
                Assert.True(run.GetOptimizationResult().CanStart);
                var flat = new Dictionary<FilterNormalizationModes, IList<System.Numerics.Complex[]>>();
                foreach (FilterNormalizationModes mode in new[] { FilterNormalizationModes.GlobalEqualization, FilterNormalizationModes.UnityMaxGain, FilterNormalizationModes.RetainReferenceReceiverResponse, FilterNormalizationModes.GlobalEqualizationWithRolloff })
                {
                    // A recomputation replaces Results, so reference inequality with this snapshot
                    // shows the new mode has been applied.
                    var before = venue.RunSettings.Results;
                    venue.Settings.FilterNormalizationMode = mode;
                    Venue.WaitFor(() => done() && venue.RunSettings.Results != before);
                    flat[mode] = Spectra(venue.RunSettings);
                    Assert.All(flat[mode], s => Assert.All(s, v => Assert.False(double.IsNaN(v.Magnitude))));
                }
                // The global modes scale every channel and bin by one number: the largest magnitude is one.
                Assert.Equal(1, flat[FilterNormalizationModes.GlobalEqualization].SelectMany(s => s).Max(v => v.Magnitude), 6);
                // Unity max gain: at every bin the strongest channel has magnitude one.
                for (int i = 0; i < 7; i++)
                    Assert.Equal(1, flat[FilterNormalizationModes.UnityMaxGain].Max(s => s[i].Magnitude), 6);
                // The roll-off mode adds the 125 Hz high-pass: 100 Hz against 1 kHz falls by its factor.
                Func<double, double> rolloff = f => Math.Sqrt(1 / (1 + Math.Pow(f / 8000, 8))) * Math.Sqrt(1 / (1 + Math.Pow(125 / f, 4)));
                var plain = flat[FilterNormalizationModes.GlobalEqualization][0];
                var rolled = flat[FilterNormalizationModes.GlobalEqualizationWithRolloff][0];
                // Dividing bin 0 by bin 6 in the roll-off result, and again in the plain result,
                // cancels the equalisation the two share. The ratio of the two leaves only the
                // roll-off factor.
                Assert.Equal(rolloff(100) / rolloff(1000), (rolled[0].Magnitude / rolled[6].Magnitude) / (plain[0].Magnitude / plain[6].Magnitude), 6);

                // Its settings view on screen: the receivers are placed again on a worker while the view updates.
                using (Tests.s4sisiguwi.SettingsViewTests.Show(run.GetOptimizerState()))
                {
                    var before = venue.RunSettings.Results;
                    // Changing the line density makes the receivers get placed again. The test
                    // waits for fresh results before stopping, resetting and releasing the run.
                    venue.Settings.ReceiverLineDensity = 2;
                    Venue.WaitFor(() => done() && venue.RunSettings.Results != before);
                    run.StopComputation();
                    run.Reset();
                    run.ReleaseAgents();
                }
            }
        }

        [Fact]
        public void FlexibleRunWithNoTargetAreaGivesNoNaNInGlobalEqualization()
        {
            var venue = new Venue(2, "Column");
            // The floor loses its target role, so the run has no target area left. The global mode
            // must still give no NaN.
            venue.Inputs.TargetInfos[0].AreaType = AreaKind.DontCare;
            venue.Settings.FilterNormalizationMode = FilterNormalizationModes.GlobalEqualization;
            using (var container = Container())
            {
                IOptimizationViewModel run = container.GetExportedValue<FlexibleOptimizerFactory>().CreateRun(venue.Inputs, venue.Areas, new Options(), venue.Groups, venue.Model, new SimulationEngine(), venue.RunSettings, venue.Settings);
                venue.Model.Refresh();
                run.StartComputation();
                Venue.WaitFor(() => run.GetOptimizationResult().State == ComputationStates.Ready && venue.RunSettings.State == DataObjectState.Valid && venue.RunSettings.Results.Count == 2);
                Assert.All(Spectra(venue.RunSettings), s => Assert.All(s, v => Assert.False(double.IsNaN(v.Magnitude))));
            }
        }

        [Fact]
        public void DrarovoRunGivesOneFilterPerChannelAndRefusesANonQFlexGroup()
        {
            // The runner loads the assemblies from shadow copies, away from the stand-in Nelson_Dll.dll.
            string library = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(typeof(DrarovoOptimizerFactory).Assembly.Location), "Nelson_Dll.dll");
            // Copied only when absent, so a second run finds the file in place.
            if (!System.IO.File.Exists(library))
                System.IO.File.Copy(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Nelson_Dll.dll"), library);
            // Eight channels in a group whose name this factory accepts. The second venue below
            // uses plain "Column" and is refused, with a traced message.
            var venue = new Venue(8, "QFlex8 column");
            using (var container = Container())
            {
                IOptimizerFactory factory = container.GetExportedValue<DrarovoOptimizerFactory>();
                IOptimizationViewModel run = factory.CreateRun(venue.Inputs, venue.Areas, new Options(), venue.Groups, venue.Model, new SimulationEngine(), venue.RunSettings, venue.Settings);
                // The same status object is polled later and reflects the run's later progress.
                Computation status = run.GetOptimizationResult();
                // Refreshing the groups lets the run see them, and only then does CanStart turn
                // true.
                venue.Groups.Refresh();
                Venue.WaitFor(() => status.CanStart);
                run.StartComputation();
                Venue.WaitFor(() => venue.RunSettings.State == DataObjectState.Valid && venue.RunSettings.Results.Count == 8);
                Assert.Equal(1, status.Progress, 6);
                Assert.Equal(ComputationStates.Ready, status.State);
                var spectra = Spectra(venue.RunSettings);
                // Each filter has 120 bins, whatever the scene's seven frequencies.
                Assert.All(spectra, s => Assert.Equal(120, s.Length));
                // Eight woofers share the sum: each filter has an eighth of the gain.
                Assert.All(spectra, s => Assert.Equal(0.125, s[0].Magnitude, 6));
                // Casting the optimiser state to the host interfaces exposes the layout it was
                // given.
                var component = (IHostComponent)run.GetOptimizerState();
                // Implicit don't-care (the default) leaves the avoid area out of the layout: the component shows the floor.
                Assert.Single(((IHostDataObject)component.DataObject).Areas);
                Assert.True(((IHostSettings)component.Settings).ImplicitDontCare);

                var messages = new Messages();
                // Removed in the finally, so the listener never outlives this block, even when the
                // wait fails.
                Trace.Listeners.Add(messages);
                try
                {
                    var other = new Venue(8, "Column");
                    factory.CreateRun(other.Inputs, other.Areas, new Options(), other.Groups, other.Model, new SimulationEngine(), other.RunSettings, other.Settings);
                    other.Groups.Refresh();
                    Venue.WaitFor(() => { lock (messages.Lines) return messages.Lines.Any(l => l.Contains("does not contain correct QFlex type name")); });
                }
                finally
                {
                    Trace.Listeners.Remove(messages);
                }

                // Explicit don't-care: the layout takes the avoid area in as well, and the filters are made again.
                var before = venue.RunSettings.Results;
                venue.Settings.UnspecifiedRegionsHandlingMode = DontCareMode.Explicit;
                // Two areas means the avoid area has joined the layout.
                Venue.WaitFor(() => ((IHostDataObject)component.DataObject).Areas.Count == 2 && venue.RunSettings.Results != before && venue.RunSettings.State == DataObjectState.Valid);
            }
        }

        [Fact]
        public void IirSelectionChoosesOneCandidatePerChannel()
        {
            // Three channels in one place sound alike at every receiver and every candidate has magnitude one, so
            // the objective falls as |sum of the chosen values| grows: the best choice aligns the phases. Only 0 deg
            // is offered to every channel (indices 2, 1, 3), and from any other choice one channel's change gains.
            var phases = new[] { new[] { 40, 340, 0, 60 }, new[] { 140, 0, 260, 120 }, new[] { 220, 20, 180, 0 } };
            // Set before any run exists, so GUI work posted through the context lands in this
            // queue and runs during WaitFor.
            SynchronizationContext.SetSynchronizationContext(new WindowThread());
            using (var container = Container())
            {
                // Both factories must reach the same choice from the same candidates.
                var factories = new IOptimizationFactory[] { container.GetExportedValue<ObjectiveOptimizationFactory>(), container.GetExportedValue<ObjectiveOptimizationViewModelFactory>() };
                foreach (IOptimizationFactory factory in factories)
                {
                    // The scene is built on worker threads while the steps are joined: each run must wait for it.
                    for (int attempt = 0; attempt < 10; attempt++)
                    {
                        // Spacing 0 puts all three channels in one spot.
                        var venue = new Venue(3, "Column", 0);
                        var available = new ReceiverGroupsDataObject();
                        var set = new ReceiverGroupSet();
                        // Each channel gets a group of four candidates. Every candidate has
                        // magnitude one and a single phase across all bins.
                        foreach (int[] channel in phases)
                        {
                            var group = new ReceiverGroup();
                            foreach (int degrees in channel)
                            {
                                var spectrum = ComplexSpectrum.Create(venue.Frequencies);
                                for (int i = 0; i < spectrum.Count; i++)
                                    spectrum[i] = System.Numerics.Complex.FromPolarCoordinates(1, degrees * Math.PI / 180);
                                group.Receivers.Add(spectrum);
                            }
                            set.Groups.Add(group);
                        }
                        available.ReceiverSets.Add(set);
                        var optimal = new OptimalIirFilterSettings();
                        IOptimizationViewModel run = factory.Create(optimal, venue.Settings, venue.Areas, venue.Inputs, venue.Groups, venue.Model, new SimulationEngine(), available);
                        // A choice made before the scene is built has an empty objective and keeps the first candidates.
                        Venue.WaitFor(() => optimal.Solution?.Count == 1 && optimal.Solution[0].FilterChannels.ToArray().Any(index => index != 0) && optimal.State == DataObjectState.Valid && optimal.Progress == 1);
                        Assert.NotNull(run.GetOptimizerState());
                        Assert.Equal(ComputationStates.Ready, run.GetOptimizationResult().State);
                        // Indices 2, 1 and 3 pick the 0-degree candidate of each channel, which
                        // aligns the three phases.
                        Assert.Equal(new[] { 2, 1, 3 }, Assert.Single(optimal.Solution).FilterChannels);
                        run.ReleaseAgents();
                    }
                }
            }
        }

        [Fact]
        public void StatusObjectsFollowTheReceiverAreas()
        {
            // All three status objects watch the same area sink. The tracker counts each
            // AreasChanged.
            var gui = new Gui();
            var groups = new FilterChannelGroupsDataObject();
            groups.Groups.Add(new ReceiverSetFactory().CreateReceiverSet(new[] { new ChannelInfo(new global::Core.UniqueId(), null), new ChannelInfo(new global::Core.UniqueId(), null) }, "Column"));
            var areas = new ReceiverAreaSink();
            IMemoryWarningState warning = new MemoryWarningStateFactory(gui).CreateMemoryWarningState(groups, areas);
            ICanStartState canStart = new CanStartStateFactory(gui).CreateCanStartState(areas);
            IReceiversInAreasTracker tracker = new ReceiversInAreasTrackerFactory(gui).CreateReceiversInAreasTracker(areas);
            int changes = 0;
            tracker.AreasChanged += () => changes++;
            Assert.False(canStart.CanStart);

            // Builds an area of count receivers, all at the origin, with the given active flag.
            Func<int, bool, ReceiverArea> area = (count, active) => new ReceiverArea(Enumerable.Repeat(new global::Core.Vector3(0, 0, 0), count).ToList()) { IsActive = active };
            // Two channels at 15000 receivers are 30000 pairs: at the limit, no warning.
            areas.Filters = new List<ReceiverArea> { area(15000, false) };
            Assert.False(warning.IsOverLimit);
            Assert.False(canStart.CanStart);
            // 15001 receivers make 30002 pairs, which is over the limit. Start needs an active
            // area, and the first step added only an inactive one. The tracker saw both
            // assignments and now follows two areas.
            areas.Filters = new List<ReceiverArea> { area(15000, false), area(1, true) };
            Assert.True(warning.IsOverLimit);
            Assert.True(canStart.CanStart);
            Assert.Equal(2, changes);
            Assert.Equal(2, tracker.ReceiversInAreas.Count);
        }
    }
}
