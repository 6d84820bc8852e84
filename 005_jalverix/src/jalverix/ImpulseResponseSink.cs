/*
 * For each channel of each speaker array, solves the field at that channel's position and
 * deconvolves the solver result by the channel's source signal. The per-array lists are published
 * as a ChannelGroupResult in a BandDataObject. The public constructor wires the inputs and updates
 * at once, while Create wires them without that first update. Any exception during an update
 * cancels the band update instead of propagating.
 */
using System;
using System.Collections.Generic;

namespace jalverix
{
    internal class ImpulseResponseSink : s4ob.OptimizerBase {
        private ModelDataObject modelData;
        private ISpeakerArrayCollection speakerArrays;
        private IObjectiveProfile objectiveProfile;
        private IFieldSolver fieldSolver;
        private BandDataObject bandData;
        /// <summary>
        /// Records the three inputs and the band target; it is filled once by Initialize.
        /// </summary>
        private readonly ReceiverCollection inputSet = new ReceiverCollection();
        public ImpulseResponseSink(ModelDataObject model, ISpeakerArrayCollection arrays, IObjectiveProfile profile, IFieldSolver solver, BandDataObject band) : base(band) {
            Initialize(model, arrays, profile, solver, band);
            base.Update();
        }
        private ImpulseResponseSink(BandDataObject band) : base(band) {
        }
        internal ReceiverCollection InputSet {
            get {
                return inputSet;
            }
        }
        public static ImpulseResponseSink Create(ModelDataObject model, ISpeakerArrayCollection arrays, IObjectiveProfile profile, IFieldSolver solver, BandDataObject band) {
            ImpulseResponseSink sink = new ImpulseResponseSink(band);
            sink.Initialize(model, arrays, profile, solver, band);
            return sink;
        }
        protected override void Terminate() {
        }
        protected override void UpdateSink(System.Collections.Generic.IList<s4ob.IComputeNode> changed) {
            // The validation exceptions land in the catch, so an empty array list or a group
            // without channels cancels the band update rather than throwing.
            try {
                ValidateArrays();
                bandData.BeginUpdate();
                // A single spec built from the current model is reused for every channel.
                ISpeakerSpec[] specs = new ISpeakerSpec[] { new ISpeakerSpec(modelData.Model) };
                System.Collections.Generic.List<ChannelResponse> responses = new System.Collections.Generic.List<ChannelResponse>();
                foreach (ChannelGroupSet group in speakerArrays.Arrays) {
                    ValidateGroup(group);
                    // Every array gets offset 0.0.
                    responses.Add(new ChannelResponse(0.0, ComputeResponses(group, specs)));
                }
                bandData.Band = new ChannelGroupResult(responses);
                bandData.EndUpdate();
            } catch {
                bandData.CancelUpdate();
            }
        }
        private void Initialize(ModelDataObject model, ISpeakerArrayCollection arrays, IObjectiveProfile profile, IFieldSolver solver, BandDataObject band) {
            modelData = model;
            speakerArrays = arrays;
            objectiveProfile = profile;
            fieldSolver = solver;
            bandData = band;
            base.AddDependency(modelData);
            base.AddDependency(speakerArrays);
            base.AddDependency(objectiveProfile);
            inputSet.Receivers.Add(modelData);
            inputSet.Receivers.Add(speakerArrays);
            inputSet.Receivers.Add(objectiveProfile);
            inputSet.Target = band;
        }
        private void ValidateArrays() {
            if (speakerArrays.Arrays.Count == 0) {
                throw new Exception("Need at least one coherent channel group!");
            }
        }
        private static void ValidateGroup(ChannelGroupSet group) {
            if (group.ChannelCount == 0) {
                throw new Exception("Need at least one channel in coherent channel group!");
            }
        }
        private System.Collections.Generic.List<s4si.IFilterCoefficient> ComputeResponses(ChannelGroupSet group, ISpeakerSpec[] specs) {
            System.Collections.Generic.List<s4si.IFilterCoefficient> responses = new System.Collections.Generic.List<s4si.IFilterCoefficient>();
            for (int i = 0; i < group.ChannelCount; i++) {
                IReceiverEntry entry = group.GetChannel(i);
                // Only the first solver result is used.
                s4si.IFilterCoefficient response = s4si.SignalMath.Deconvolve(entry.Source, fieldSolver.Solve(objectiveProfile, specs, new Tuple<s4co.ISpeakerId, s4si.ISignal>(entry.Position, entry.Source))[0]);
                responses.Add(response);
            }
            return responses;
        }
    }
}
