/*
 * Computes, for every receiver point of every listening area, one response per coherent channel
 * group. Each response holds the distance to the group and a field-solver coefficient per channel.
 * The constructor listens to the stage model, speaker arrays and objective profile and runs one
 * update at once. Each update walks the areas in order, turns each area into a ReceiverGroup and
 * stores the full list in the session. An empty stage model or an invalidated session ends the
 * update before anything is stored.
 */
using s4co;
using s4ob;
using s4si;
using System;
using System.Collections.Generic;
using System.Linq;

namespace jalverix
{
    /// <summary>
    /// Computes the responses of every channel group at every receiver point of the listening areas.
    /// </summary>
    internal class CoherenceSink : OptimizerBase
    {
        private readonly IStageModel stageModel;
        private readonly ISpeakerArrayCollection speakerArrays;
        private readonly IObjectiveProfile profile;
        private readonly IFieldSolver fieldSolver;
        private readonly IOptimizationSession session;
        private readonly ReceiverCollection graph;
        private int receiverCount;

        public CoherenceSink(IStageModel stageModel, ISpeakerArrayCollection speakerArrays, IObjectiveProfile profile,
            IFieldSolver fieldSolver, IOptimizationSession session) : base((IComputeNode)session)
        {
            graph = new ReceiverCollection();
            this.stageModel = stageModel;
            this.speakerArrays = speakerArrays;
            this.profile = profile;
            this.fieldSolver = fieldSolver;
            this.session = session;

            RegisterAsListenerTo((IComputeNode)this.stageModel);
            RegisterAsListenerTo((IComputeNode)this.speakerArrays);
            RegisterAsListenerTo((IComputeNode)this.profile);

            graph.Receivers.Add((IComputeNode)this.stageModel);
            graph.Receivers.Add((IComputeNode)this.speakerArrays);
            graph.Receivers.Add((IComputeNode)this.profile);
            graph.Output = (IComputeNode)session;

            Update();
        }

        internal ReceiverCollection Graph
        {
            get { return graph; }
        }

        protected override void Terminate()
        {
        }

        protected override void UpdateSink(IList<IComputeNode> updatedSourceObjectsList)
        {
            receiverCount = CountReceivers();
            // With no receiver points at all, the session is left untouched, without even a
            // begin-alteration call.
            if (receiverCount == 0)
            {
                return;
            }

            session.BeginDataAlteration();

            var groups = new List<ReceiverGroup>();
            foreach (AreaReceivers area in stageModel.Stages)
            {
                bool stop;
                List<ChannelGroupResult> results = ComputeArea(area, out stop);
                // When the session turns invalid part way through, the whole update is abandoned
                // and Items keeps its previous list.
                if (stop)
                {
                    return;
                }

                groups.Add(new ReceiverGroup(results));
            }

            session.Items = groups;
            session.EndDataAlteration();
        }

        private List<ChannelGroupResult> ComputeArea(AreaReceivers area, out bool stop)
        {
            stop = false;
            var results = new List<ChannelGroupResult>();
            foreach (ColorVector position in area.Points)
            {
                // The check runs once per point, so an empty array collection throws on the first
                // point of the first nonempty area.
                CheckChannelGroups();
                List<ChannelResponse> responses = ComputeResponses(position);
                results.Add(new ChannelGroupResult(responses));

                // Status is checked after each point, so an invalidated session stops the run once
                // the current point's work is done.
                if (session.Status == DataObjectStatus.Invalid)
                {
                    stop = true;
                    return null;
                }
            }

            return results;
        }

        private void CheckChannelGroups()
        {
            if (speakerArrays.Arrays.Count == 0)
            {
                throw new Exception("Need at least one coherent channel group!");
            }
        }

        private List<ChannelResponse> ComputeResponses(ColorVector position)
        {
            // One single-element speaker array is reused for every group and point; only its
            // position is rewritten before each solve.
            var speakers = new ISpeakerSpec[1];
            speakers[0] = new ISpeakerSpec(ColorVector.Zero());

            var responses = new List<ChannelResponse>();
            foreach (ChannelGroupSet group in speakerArrays.Arrays)
            {
                CheckChannels(group);
                ColorVector groupPosition = group.Position;
                speakers[0].Position = position;
                // The distance runs from the group's position to the receiver point: a group at
                // (0,0,0) and a point at (3,4,0) give 5.
                double distance = (groupPosition - speakers[0].Position).Length;
                responses.Add(new ChannelResponse(distance, ComputeChannels(group, speakers)));
            }

            return responses;
        }

        private static void CheckChannels(ChannelGroupSet group)
        {
            if (group.Count == 0)
            {
                throw new Exception("Need at least one channel in coherent channel group!");
            }
        }

        private List<IFilterCoefficient> ComputeChannels(ChannelGroupSet group, ISpeakerSpec[] speakers)
        {
            var channels = new List<IFilterCoefficient>();
            for (int i = 0; i < group.Count; i++)
            {
                IReceiverEntry receiver = group.GetReceiver(i);
                // Each channel is solved on its own, with the receiver point as the single speaker
                // spec and the channel's position and source as the pair. Only the first element
                // of the solver's result is used.
                IFilterCoefficient coefficient = ComplexVectorFactory.Create(receiver.Source,
                    fieldSolver.Solve(profile, speakers, new Tuple<ISpeakerId, ISignal>(receiver.Position, receiver.Source))[0]);
                channels.Add(coefficient);
            }

            return channels;
        }

        private int CountReceivers()
        {
            // Sums the point counts of every area, active or not; an empty stage list gives 0.
            return stageModel.Stages.Sum(area => area.Points.Count);
        }
    }
}
