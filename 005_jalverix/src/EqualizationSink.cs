/*
 * Fits complex channel coefficients frequency by frequency and publishes them as one spectrum per
 * channel. For each frequency index from Depth to Height, it fits the matching source with an
 * iterative optimizer, starting from the previous frequency's result, and stores the fitted block.
 * Frequencies outside that range keep unit gain. Progress is reported per frequency, and the run
 * stops without publishing when the spectra object turns invalid.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using System.Threading.Tasks;
using BRASATRA.ObjectModel.Interfaces;

internal class EqualizationSink : SinkBase
{
  private const int MaxIterations = 1000;
  private readonly FilterDesignData designData;
  private readonly ComplexSpectraData spectra;
  private readonly ItemHolder connections;
  private double[] coefficients;
  private IterationOptimizer optimizer;

  public EqualizationSink (FilterDesignData designData, ComplexSpectraData spectra) : base (spectra)
  {
    connections = new ItemHolder ();
    this.designData = designData;
    this.spectra = spectra;
    BindInputTo (this.designData);
    connections.Items.Add (this.designData);
    connections.CurrentItem = this.spectra;
    SubscribeForAllInputsInputChanged ();
  }

  internal ItemHolder Connections => connections;

  protected override void Terminate ()
  {
  }

  protected override void UpdateSink (IList<IDataObject> resolvedObjects)
  {
    // With no sources the spectra are left untouched and are not marked as updating.
    if (designData.Sources.Count == 0)
      return;

    spectra.ToBeUpdated ();
    coefficients = new double[2 * designData.Width * ((IReadOnlyCollection<double>) designData.Listener).Count];
    InitializeCoefficients ();
    OptimizeSources ();
    if (spectra.State == DataObjectState.Invalid)
      return;

    StoreSpectra ();
    spectra.SetProgress (1f);
    Task.Delay (200).Wait ();
    spectra.Updated ();
  }

  private void InitializeCoefficients ()
  {
    int length = 2 * designData.Width * ((IReadOnlyCollection<double>) designData.Listener).Count;
    // The layout is one block of 2 * Width doubles per frequency, a real and an imaginary value
    // per channel. Every real part starts at 1 and every imaginary part at 0.
    coefficients = new double[length];
    for (int i = 0; i < length; i += 2)
      coefficients [i] = 1d;
  }

  private void OptimizeSources ()
  {
    spectra.SetProgress (0f);
    for (int index = designData.Depth; index <= designData.Height; index++)
    {
      PrepareOptimizer (index);
      IterationStatus status;
      int iterations;
      bool cancelled;
      RunIterations (out status, out iterations, out cancelled);
      if (cancelled)
        return;
      StoreCoefficients (index);
    }
  }

  private void PrepareOptimizer (int index)
  {
    // Sources are indexed from zero at Depth, so source 0 fits frequency index Depth.
    optimizer = CreateOptimizer (designData.Sources [index - designData.Depth]);
    int blockLength = 2 * designData.Width;
    var startValues = new double[blockLength];
    // The first fitted frequency starts from its own unit-gain block with no surface start values;
    // later ones start from the previous frequency's fitted block. With Width 4, index 5 reads
    // coefficients 32 to 39 as its start.
    if (index == designData.Depth)
    {
      Array.Copy (coefficients, index * blockLength, startValues, 0, blockLength);
      designData.Surfaces [index - designData.Depth].Target (null);
    }
    else
    {
      Array.Copy (coefficients, (index - 1) * blockLength, startValues, 0, blockLength);
      designData.Surfaces [index - designData.Depth].Target (startValues);
    }
    optimizer.Parameters = startValues;
  }

  private void RunIterations (out IterationStatus status, out int iterations, out bool cancelled)
  {
    cancelled = false;
    status = IterationStatus.Running;
    iterations = 0;
    while (iterations < MaxIterations)
    {
      // Cancellation is checked before each step. Reaching the iteration cap still counts as
      // finished, and the last parameters are stored.
      if (spectra.State == DataObjectState.Invalid)
      {
        cancelled = true;
        return;
      }
      status = optimizer.Iterate ();
      if (status != IterationStatus.Running)
        break;
      iterations++;
    }
  }

  private void StoreCoefficients (int index)
  {
    int blockLength = 2 * designData.Width;
    Array.Copy (optimizer.Parameters, 0, coefficients, index * blockLength, blockLength);
    // For example, Depth 2 and Height 11 give ten steps, so finishing index 2 reports 0.1.
    spectra.SetProgress ((float) (index - designData.Depth + 1) / (float) (designData.Height - designData.Depth + 1));
  }

  private IterationOptimizer CreateOptimizer (SoundSource source)
  {
    var sourceOptimizer = new SourceFitOptimizer (source);
    sourceOptimizer.StopCriteria = new StopCriteria { MaxIterations = MaxIterations, Tolerance = 0.001, MaxDuration = 1000d };
    sourceOptimizer.StepSize = 10d;
    sourceOptimizer.StepMode = StepMode.Fixed;
    return sourceOptimizer;
  }

  private void StoreSpectra ()
  {
    var spectraList = new List<AreaGeometry> ();
    int frequencyCount = ((IReadOnlyCollection<double>) designData.Listener).Count;
    for (int channel = 0; channel < designData.Width; channel++)
    {
      var spectrum = new AreaGeometry (designData.Listener);
      for (int frequency = 0; frequency < frequencyCount; frequency++)
      {
        // For example, with Width 3, channel 1 at frequency 2 reads positions 14 and 15.
        int position = 2 * (channel + frequency * designData.Width);
        spectrum.SetValue (frequency, new Complex (coefficients [position], coefficients [position + 1]));
      }
      spectraList.Add (spectrum);
    }
    spectra.Spectra = spectraList;
  }
}
