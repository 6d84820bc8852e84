/*
 * Runs the native optimizer on a background task and turns its output into per-channel spectra.
 * UpdateSink waits for any earlier run, starts a new one and polls it every 100 ms, reporting
 * progress until it completes or the sink is cancelled. The task selects the device and passes the
 * settings and venue items to the native library, then reads back its frequencies and responses.
 * The sink then stores one spectrum per channel of the first group in the run settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Threading.Tasks;
using BRASATRA.ObjectModel.Interfaces;

internal class OptimizationSink : SinkBase
{
  /// <summary>
  /// Each venue item is passed as seven values: start and end X, start and end Y, start and end
  /// height, and the active flag.
  /// </summary>
  private const int ItemParameterCount = 7;
  private readonly FilterChannelGroups channelGroups;
  private readonly OptimizerSettings settings;
  private readonly VenueItemCollection venueItems;
  private readonly IRunSettings runSettings;
  private FrequencyList frequencies;
  private Task<double[]> optimizationTask;

  public OptimizationSink (FilterChannelGroups channelGroups, OptimizerSettings settings, VenueItemCollection venueItems, IRunSettings runSettings) : base (runSettings)
  {
    this.channelGroups = channelGroups;
    this.settings = settings;
    this.venueItems = venueItems;
    this.runSettings = runSettings;

    BindInputTo (this.channelGroups);
    BindInputTo (this.settings);
    BindInputTo (this.venueItems);

    SubscribeForAllInputsInputChanged ();
  }

  protected override void Terminate ()
  {
  }

  protected override void UpdateSink (IList<IDataObject> resolvedObjects)
  {
    runSettings.ToBeUpdated ();
    float progress = 0f;
    // An earlier run may still be executing after a cancellation, so it is awaited before the
    // native library is used again.
    try { optimizationTask?.Wait (); } catch (AggregateException) { } // its failure was reported by the run it belonged to
    optimizationTask = Task.Run (() => RunOptimization ());
    while (!optimizationTask.IsCompleted)
    {
      // On cancellation the sink returns without storing results or calling Updated, and the task
      // keeps running.
      if (IsCancelled)
        return;
      // Progress approaches 1 without reaching it: after one tick it is 1/30, and after 30 ticks
      // about 0.64.
      progress += (1f - progress) / 30f;
      runSettings.SetProgress (progress);
      Task.Delay (100).Wait ();
    }
    runSettings.SetProgress (1f);
    Task.Delay (200).Wait ();
    StoreResults (optimizationTask.Result);
    runSettings.Updated ();
  }

  private double[] Optimize ()
  {
    SelectDevice ();
    InitializeOptimizer ();
    return ComputeFilters ();
  }

  private void SelectDevice ()
  {
    NativeOptimizer.SetFrequency (settings.DeviceType);
  }

  private void InitializeOptimizer ()
  {
    // The item count covers every band, active or not, which matches the layout built by
    // CreateItemArray.
    NativeOptimizer.InitializeNative (settings.Center, settings.Angle, venueItems.Bands.Count (), ItemParameterCount, CreateItemArray (), settings.Offset.X, settings.Offset.Y, settings.UseDontCare ? 1d : 0d, settings.Tolerance);
  }

  private double[] ComputeFilters ()
  {
    double[] frequencyValues = NativeOptimizer.ReadResults ();
    // This is kept in a field because StoreResults builds its spectra on these frequencies after
    // the task ends.
    frequencies = new FrequencyList (frequencyValues);
    return NativeOptimizer.ComputeResponse (CountChannels (), frequencyValues);
  }

  private int CountChannels ()
  {
    int channelCount = 0;
    foreach (ReceiverGroup2 group in channelGroups.Groups)
      channelCount += group.Count;
    return channelCount;
  }

  private double[] CreateItemArray ()
  {
    // Values are grouped by parameter, not by item: with two items, indices 0 and 1 hold start X,
    // 2 and 3 hold end X, and so on up to the flags at 12 and 13.
    double[] values = new double[ItemParameterCount * venueItems.Bands.Count];
    int itemCount = venueItems.Bands.Count;
    for (int i = 0; i < itemCount; i++)
    {
      VenueItem item = venueItems.Bands [i];
      values [i] = item.Start.X;
      values [itemCount + i] = item.End.X;
      values [2 * itemCount + i] = item.Start.Y;
      values [3 * itemCount + i] = item.End.Y;
      values [4 * itemCount + i] = item.StartHeight.Decibels;
      values [5 * itemCount + i] = item.EndHeight.Decibels;
      values [6 * itemCount + i] = item.IsActive ? 1d : 0d;
    }
    return values;
  }

  private void StoreResults (double[] values)
  {
    var results = new Dictionary<Identity, AreaBase> ();
    int position = 0;
    // Only the first group's channels are filled, in the order the native result lists them. Each
    // channel consumes a real and an imaginary value per spectrum point.
    for (int channel = 0; channel < channelGroups.Groups [0].Count; channel++)
    {
      var spectrum = new AreaGeometry (frequencies);
      for (int i = 0; i < spectrum.Length; i++)
      {
        spectrum.SetValue (i, new Complex (values [position], values [position + 1]));
        position += 2;
      }
      ChannelInfo member = channelGroups.Groups [0].GetMember (channel);
      results.Add (member.Id, new AreaWrapper (spectrum));
    }
    runSettings.Results = results;
  }

  private double[] RunOptimization ()
  {
    return Optimize ();
  }
}
