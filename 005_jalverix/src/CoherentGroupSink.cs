/*
 * Simulates every coherent channel group and publishes the channel responses as one frame.
 * Whenever the bound signal, channel groups or model change, UpdateSink marks the frame as being
 * updated and runs the simulation engine once per channel with the current signal. It shapes each
 * result with that channel's spectrum and collects the responses per group. Any failure, including
 * an empty group list or an empty group, marks the frame aborted instead of updated. The
 * Connections holder records the three inputs and the output frame.
 */
using System;
using System.Collections.Generic;
using BRASATRA.ObjectModel.Interfaces;

internal class CoherentGroupSink : SinkBase
{
  private SignalHolder signal;
  private FilterChannelGroups channelGroups;
  private SimulationModel model;
  private SimulationEngine engine;
  private FrameHolder frame;

  readonly ItemHolder connections = new ItemHolder ();
  public CoherentGroupSink (SignalHolder signal, FilterChannelGroups channelGroups, SimulationModel model, SimulationEngine engine, FrameHolder frame) : base (frame)
  {
    Bind (signal, channelGroups, model, engine, frame);
    SubscribeForAllInputsInputChanged ();
  }

  private CoherentGroupSink (FrameHolder frame) : base (frame)
  {
  }

  internal ItemHolder Connections => connections;

  /// <summary>
  /// Unlike the public constructor, this path binds the inputs but does not subscribe to their
  /// change events.
  /// </summary>
  public static CoherentGroupSink Create (SignalHolder signal, FilterChannelGroups channelGroups, SimulationModel model, SimulationEngine engine, FrameHolder frame)
  {
    var obj = new CoherentGroupSink (frame);
    obj.Bind (signal, channelGroups, model, engine, frame);
    return obj;
  }

  protected override void Terminate ()
  {
  }

  protected override void UpdateSink (IList<IDataObject> resolvedObjects)
  {
    try
    {
      CheckConditions ();

      frame.ToBeUpdated ();

      // Only the signal is handed to the engine as a value, and the same array is reused for every
      // channel.
      var values = new ValueHolder[]
      {
        new ValueHolder (signal.Signal)
      };

      var groupResults = new List<ChannelGroupResult> ();
      foreach (ReceiverGroup2 coherentChannelGroup in channelGroups.Groups)
      {
        CheckConditions (coherentChannelGroup);
        // Every group result is created with level 0.
        groupResults.Add (new ChannelGroupResult (0d, CreateResponses (coherentChannelGroup, values)));
      }

      frame.Frame = new ChannelResult (groupResults);

      frame.Updated ();
    }
    catch
    {
      frame.Aborted ();
    }
  }

  private void Bind (SignalHolder signal, FilterChannelGroups channelGroups, SimulationModel model, SimulationEngine engine, FrameHolder frame)
  {
    this.signal = signal;
    this.channelGroups = channelGroups;
    this.model = model;
    this.engine = engine;
    this.frame = frame;

    BindInputTo (this.signal);
    BindInputTo (this.channelGroups);
    BindInputTo (this.model);

    connections.Items.Add (this.signal);
    connections.Items.Add (this.channelGroups);
    connections.Items.Add (this.model);

    connections.CurrentItem = frame;
  }

  private void CheckConditions ()
  {
    if (channelGroups.Groups.Count == 0)
      throw new Exception ("Need at least one coherent channel group!");
  }

  private static void CheckConditions (ReceiverGroup2 channelGroup)
  {
    if (channelGroup.Count == 0)
      throw new Exception ("Need at least one channel in coherent channel group!");
  }

  private List<AreaGeometry> CreateResponses (ReceiverGroup2 coherentChannelGroup, ValueHolder[] values)
  {
    var responses = new List<AreaGeometry> ();

    for (var i = 0; i < coherentChannelGroup.Count; i++)
    {
      ChannelInfo channel = coherentChannelGroup.GetMember (i);
      // The engine is asked for one channel at a time, identified by its id and spectrum, and only
      // the first simulated entry is used.
      var response = ChannelResponseFactory.Create (channel.Source, engine.Compute (model, values, new Tuple<Identity, ChannelSource> (channel.Id, channel.Source)) [0]);

      responses.Add (response);
    }

    return responses;
  }
}
