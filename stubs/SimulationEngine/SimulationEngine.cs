/*
 * Stand-in for the host's acoustic simulation engine and its model as 005_jalverix (the optimiser)
 * calls them: the model places each channel's source (by channel id) and the engine returns, for
 * each receiver position handed in, the channel's response there: its source spectrum times the
 * free-field transfer (FreeField.Transfer) from the source to the receiver.
 */
using System;
using System.Collections.Generic;
using SignalFilters;
using StandIns.Simulation;

/// <summary>Where each channel's source stands, by channel id; a data object, so the stages rerun when it changes.</summary>
public class SimulationModel : DataObjectBase
{
    public SimulationModel() : base(DataObjectType.Data)
    {
    }

    public Dictionary<Identity, FilterGains> SourcePositions { get; } = new Dictionary<Identity, FilterGains>();
}

public class SimulationEngine
{
    /// <summary>One response per receiver, on the source spectrum's frequencies.</summary>
    public IList<ComplexSpectrum> Compute(SimulationModel model, ValueHolder[] receivers, Tuple<Identity, ChannelSource> channel)
    {
        FilterGains source = model.SourcePositions[channel.Item1];
        var responses = new List<ComplexSpectrum>();
        foreach (ValueHolder receiver in receivers)
        {
            var response = new ComplexSpectrum(channel.Item2);
            for (int i = 0; i < response.Count; i++)
            {
                response[i] *= FreeField.Transfer(source.X, source.Y, source.Z, receiver.Value.X, receiver.Value.Y, receiver.Value.Z, response.Frequencies[i]);
            }
            responses.Add(response);
        }
        return responses;
    }
}
