/*
 * Tests the loading of GLL definition files and the three source kinds built from them: single
 * loudspeaker, cluster and line array. It also tests turning a filter bank into a spectrum.
 * Definitions are written as small text files to temporary paths from the Box and Rigging texts.
 * Computed responses at 1 kHz are compared with a free-field sum worked out by hand from the
 * element positions the model reports. Edits to a model go through its Context, and the tests
 * check state, snapshots and clones after those edits.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using s4sogll;
using Xunit;
using Vector3 = Core.Vector3;

namespace Tests.s4sogll
{
    public class SoundSourceTests
    {
        // A box type with two elements fed by one input through filter "hp" (two settings), used by all three kinds.
        const string Box = @"
box top
bbox 0 0 0.15
next 0 0 0.3
weight 20
element lf 0 0 0
element hf 0 0.1 0
config normal
input in lf=hp hf=hp
filter hp
setting flat 0
setting cut 0.001 -6:1000:1
";

        /// <summary>
        /// Each call leaves a new temporary file behind.
        /// </summary>
        static string Write(string text)
        {
            var path = Path.GetTempFileName();
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>
        /// Writes the header "gll &lt;kind&gt; test", then the box text, then any extra lines.
        /// </summary>
        static FileInfo Definition(string kind, string extra = "")
        {
            return new FileInfo(Write("gll " + kind + " test\n" + Box + extra));
        }

        /// <summary>
        /// Each box weighs 20 with MaxCount 3 and MaxWeight 50, so three boxes weigh 60 and break
        /// the weight limit, as the line array test expects.
        /// </summary>
        const string Rigging = @"
frame grid active
anchor 0 0 0
com 0 0 0.1
weight 20
pick front 0 0.1 0
pick back 0 -0.3 0
connector grid top a:0 b:2 c:5
connector top top a:0 b:2 c:5
limit MaxCount 3
limit MinCount 1
limit MinTilt -0.05 grid
limit MaxWeight 50
";

        static s3.Precision Band()
        {
            // Index 1 of this band is 1000 Hz, the only bin that AssertFreeField compares.
            return new s3.Precision(new[] { 100.0, 1000.0, 4000.0 });
        }

        // The free-field sum by hand at 1 kHz (Band()[1]): e^(-i 2 pi f r/c) / r over the elements, c = 343 m/s.
        static void AssertFreeField(IEnumerable<Vector3> elements, Vector3 at, s3.AudioBuffer response)
        {
            var sum = elements.Select(e => (at - e).Magnitude).Aggregate(System.Numerics.Complex.Zero,
                (acc, r) => acc + System.Numerics.Complex.FromPolarCoordinates(1 / r, -2 * Math.PI * 1000 * r / 343));
            // The model's value at 1 kHz must equal the hand sum to within an absolute 1e-9.
            Assert.InRange((sum - response[1]).Magnitude, 0, 1e-9);
        }

        [Fact]
        public void Loads_each_kind_and_rejects_wrong_kind_or_not_a_definition()
        {
            // Each kind loads from its header line and gives one data set, one frame or one
            // transducer.
            Assert.Single(Definition("Cluster").LoadSourceSystem().DataSets);
            Assert.Single(Definition("Linearray", Rigging).LoadLinearArray().Data);
            Assert.Single(Definition("Loudspeaker").LoadLoudspeaker().Transducers);

            // A loader for the wrong kind throws, and the message names the kind it expected.
            var wrong = Assert.Throws<ArgumentException>(() => Definition("Loudspeaker").LoadLinearArray());
            Assert.Equal("gll-file is not of gll-type Linearray!", wrong.Message);
            // A line array definition without frame lines is refused when the query is created.
            Assert.Throws<ArgumentException>(() => new GllLoader().CreateQuery(Definition("Linearray").LoadGll()));
            var notGll = new FileInfo(Write("just text"));
            // A file without a GLL header and a header with an unknown kind both give the same
            // FileLoadException, which names the file's full path.
            var error = Assert.Throws<FileLoadException>(() => notGll.LoadGll());
            Assert.Equal("Could not load a GLL from " + notGll.FullName, error.Message);
            var banana = Definition("Banana");
            Assert.Equal("Could not load a GLL from " + banana.FullName, Assert.Throws<FileLoadException>(() => banana.LoadGll()).Message);
        }

        [Fact]
        public void Loudspeaker_answers_responses_levels_gains_and_positions()
        {
            var model = Definition("Loudspeaker").LoadLoudspeaker().CreateSetup();
            s3.AudioBuffer whole, box, input;
            double gain;
            var at = new Vector3(2, 0, 0);
            model.Measure(at, new s3.Direction(), true, Band(), out whole);
            // Evaluate gives box 0 alone and Aggregate gives box 0's input 0, so with one box the
            // box response must equal the whole.
            model.Evaluate(0, at, new s3.Direction(), true, Band(), out box, out gain);
            model.Aggregate(0, 0, at, new s3.Direction(), true, Band(), out input, out gain);
            // two elements at about 2 m, in phase at low frequency: |p| close to 2 / 2 m
            Assert.InRange(whole[0].Magnitude, 0.95, 1.01);
            Assert.Equal(whole[0], box[0]);
            s3.AudioBuffer single;
            model.RenderInput(0, at, new s3.Direction(), true, Band(), out single, out gain);
            Assert.Equal(input[1], single[1]); // the input feeds both elements

            s3.Bounds lower, upper;
            double min, max;
            model.Compare(true, Band(), new eaba.RenderSettings { Radius = 4 }, out lower, out upper, out min, out max);
            // The bounds within radius 4 must be ordered at every level, and the minimum must not
            // exceed the maximum.
            Assert.True(min <= max && lower.Levels.Zip(upper.Levels, (l, u) => l <= u).All(x => x));

            Assert.Single(model.Layers());
            Assert.Equal(new[] { 0.0, 0.0 }, model.Cube()[0][0]);
            // Lattice is indexed by box, then group, then element. Element 1 of box 0 sits at (0,
            // 0.1, 0), as the box text places it.
            Assert.Equal(new Vector3(0, 0.1, 0), model.Lattice()[0][0][1]);
            Assert.Equal(new[] { 0.0 }, model.Weights());

            var set = Definition("Loudspeaker").LoadLoudspeaker().CreateAlignment();
            // Box "b" is added one metre along y through the context. Its response as box 1 must
            // then match the free-field sum over its own elements.
            set.Context.Load(set.Model.Compose("b", new Vector3(0, 1, 0), new Vector3()));
            set.Evaluate(1, at, new s3.Direction(), true, Band(), out box, out gain);
            AssertFreeField(set.Lattice()[1][0], at, box);
            Assert.Equal(new[] { 0.0, 0.0 }, set.Cube()[1][0]);
        }

        [Fact]
        public void Cluster_saves_and_loads_its_configuration_and_clones()
        {
            // The preset places boxes a and b, so the batch starts with 2 boxes.
            var runner = Definition("Cluster", "preset two\nplace a top 0 0 0 0 0 0\nplace b top 0 1 0 0 0 0\n").LoadSourceSystem().CreateClusterView();
            Assert.Equal(2, runner.Batch.Size);
            runner.Context.Load(runner.Batch.Items[1].SetLow(-6));
            runner.Context.Load(runner.Batch.Compose("c", null, new Vector3(0, 2, 0), new Vector3()));
            var third = runner.Batch.Items[2];
            runner.Context.Load(third.SetLow(-4.5));
            // Selects the "cut" setting of the filter on box c's first input. Cube then reports -6
            // for both elements of that box.
            runner.Context.Load(third.Group.Rows[0].Footer.Retreat(third.Group.Rows[0].Head.Zones["cut"]));
            var bytes = runner.snapshot;
            // The snapshot is text-based: box type, config and level appear together in it.
            Assert.Contains("box top normal -6", System.Text.Encoding.UTF8.GetString(bytes));
            // The cloned batch is independent. Adding and changing boxes in it leaves the runner's
            // size at 3 and its snapshot bytes unchanged.
            var twin = (BoxCluster)((BoxCluster)runner.Batch).Clone();
            // Edits to the clone run directly through Execute, without the runner's context.
            twin.Items[1].SetLow(-3).Execute();
            twin.Compose("d", null, new Vector3(0, 3, 0), new Vector3()).Execute();
            Assert.Equal(4, twin.Size);
            Assert.Equal(3, runner.Batch.Size);
            Assert.Equal(bytes, runner.snapshot);

            var copy = (ModelRunner)runner.Clone();
            Assert.Equal(new[] { 0.0, -6.0, -4.5 }, copy.Weights()); // box c is made while loading
            Assert.Equal(new[] { -6.0, -6.0 }, copy.Cube()[2][0]);
            s3.AudioBuffer mine, its;
            var at = new Vector3(3, 1, 0);
            runner.Measure(at, new s3.Direction(), true, Band(), out mine);
            copy.Measure(at, new s3.Direction(), true, Band(), out its);
            // The copy made from the runner answers the same response at the same point.
            Assert.Equal(mine[1], its[1]);
            runner.Context.Load(runner.Batch.Items[1].SetLow(0));
            // Assigning the saved snapshot brings back box 1's level of -6 that SetLow(0) had
            // changed, along with its position.
            runner.snapshot = bytes;
            Assert.Equal(-6.0, runner.Weights()[1]);
            Assert.Equal(new Vector3(0, 1, 0), runner.Lattice()[1][0][0]);
        }

        [Fact]
        public void Edits_are_applied_through_the_context()
        {
            var runner = Definition("Cluster", "preset one\nplace a top 0 0 0 0 0 0\n").LoadSourceSystem().CreateClusterView();
            var refreshed = 0;
            runner.Refreshed += () => refreshed++;
            var batch = runner.Batch;
            // All four edits are created before any of them is applied, and they are then loaded
            // in order.
            var edits = new[]
            {
                batch.Compose("b", null, new Vector3(0, 2, 0), new Vector3()),
                batch.Items[0].SetStart(new Vector3(1, 0, 0)),
                batch.Items[0].Group.Rows[0].Footer.Retreat(batch.Items[0].Group.Rows[0].Head.Zones["cut"]),
                batch.ScheduleAt(new Vector3(0, 0, 5)),
            };
            foreach (var edit in edits)
                runner.Context.Load(edit);
            Assert.Equal(2, batch.Size);
            Assert.Equal(new Vector3(1, 0, 0), runner.Lattice()[0][0][0]);
            Assert.Equal(new Vector3(0, 0, 5), batch.Position);
            Assert.Equal(new[] { -6.0, -6.0 }, runner.Cube()[0][0]); // the input's setting filters both its elements
            // Refreshed fires at least once for each edit loaded.
            Assert.True(refreshed >= edits.Length);
        }

        [Fact]
        public void Line_array_rigging_limits_and_suspension()
        {
            var wrapper = Definition("Linearray", Rigging).LoadLinearArray().CreateBuilder();
            var track = wrapper.Engine.Sequence;
            // A new line array starts with one box.
            Assert.Equal(1, track.Count);
            wrapper.Context.Load(track.Slice(4));
            Assert.Equal(3, track.Count); // held to the frame's maximum count
            var violated = track.Reverse.Single();
            Assert.Equal("Limit exceeded, maximum allowed weight is 50!", violated.Item2.Describe());
            // The violated limit comes with the value that broke it: 3 boxes × 20 = 60.
            Assert.Equal(60.0, violated.Item1);

            // Splay "c" of 5° on box 1 gives box 2 a finish angle of −5°, about −0.0873 rad. That
            // is below the MinTilt of −0.05 and adds a tilt violation.
            wrapper.Context.Load(track.Items[1].Append(Tuple.Create("c", 5 * Math.PI / 180)));
            Assert.Equal(-5 * Math.PI / 180, track.Items[2].Finish[1], 9);
            Assert.Contains(track.Reverse, l => l.Item2.Describe() == "Limit exceeded, minimum allowed tilt angle is -0.05!");
            Assert.NotEqual(0.0, track.Items[2].Start.Magnitude);
            var front = wrapper.Engine.CoordinateAt(0);
            var back = wrapper.Engine.CoordinateAt(1);
            // Coordinates fall along the hang, so box 0 lies above box 1, and a point just below
            // box 1's coordinate maps to index 1.
            Assert.True(front > back);
            Assert.Equal(1, wrapper.Engine.IndexOf(back - 0.01));
            // two count limits for one box type merge to the smaller
            var named = Definition("Linearray", Rigging + "limit MaxCountOfType 5 * top\nlimit MaxCountOfType 2 * top\n").LoadLinearArray();
            // The limits 5 and 2 for type "top" merge to a scale of 2.
            Assert.Equal(2.0, named.Data["grid"].LimitsByName["top"].Scale);

            s3.AudioBuffer response;
            var at = new Vector3(2, 0.5, -1);
            wrapper.Measure(at, new s3.Direction(), true, Band(), out response);
            AssertFreeField(wrapper.Lattice().SelectMany(b => b[0]), at, response);
            var origin = wrapper.Engine.Origin;
            wrapper.Context.Load(wrapper.Engine.ScheduleAt(new Vector3(0, 0, 5)));
            // ScheduleAt moves the origin by the given vector rather than setting it to that
            // vector.
            Assert.Equal(origin + new Vector3(0, 0, 5), wrapper.Engine.Origin);

            // a frame that is not active: the boxes stack by the model's rule for it (splays 0, 5, 2 deg)
            var stack = Definition("Linearray", "frame bump\nanchor 0 0 0\nconnector top bump z:0 a:1 b:2 c:5\nconnector top top z:0 a:1 b:2 c:5\n").LoadLinearArray().CreateBuilder();
            stack.Context.Load(stack.Engine.Sequence.Slice(3));
            stack.Context.Load(stack.Engine.Sequence.Items[1].Append(Tuple.Create("c", 5 * Math.PI / 180)));
            stack.Context.Load(stack.Engine.Sequence.Items[2].Append(Tuple.Create("b", 2 * Math.PI / 180)));
            // On the stacking frame the splays add up: 5° + 2° = 7°, positive, unlike the −5° of
            // the active frame.
            Assert.Equal(7 * Math.PI / 180, stack.Engine.Sequence.Items[2].Finish[1], 9);
            at = new Vector3(0, 8, -2);
            stack.Measure(at, new s3.Direction(), true, Band(), out response);
            AssertFreeField(stack.Lattice().SelectMany(b => b[0]), at, response);
        }

        [Fact]
        public void Filter_bank_becomes_a_delayed_complex_spectrum()
        {
            // One bank filter of −6 dB with a delay of 1 ms.
            var bank = new s3.BoxGain { Delay = 0.001 };
            bank.efnm.Add(new s3.BankFilter(-6));
            var spectrum = new SpectrumConverter().Retrieve(new SourceFactory().Lookup(bank));
            // The converted spectrum has 1000 frequency points.
            Assert.Equal(1000, spectrum.Count);
            var f = spectrum.Frequencies[10];
            // The expected value has magnitude 10^(−6/20) ≈ 0.501 and a phase that falls linearly
            // by 2π·f·0.001 because of the delay.
            var expected = System.Numerics.Complex.FromPolarCoordinates(Math.Pow(10, -6 / 20.0), -2 * Math.PI * f * 0.001);
            Assert.Equal(expected.Real, spectrum[10].Real, 9);
            Assert.Equal(expected.Imaginary, spectrum[10].Imaginary, 9);
        }
    }
}
