/*
 * Turns Thrift DSP schema objects into the virtual DSP model and translates device types between
 * the two namespaces. DspMapper builds one DeviceProcessor from a DSP schema by passing each input
 * channel and each nested output channel to ChannelMapper. ChannelMapper in turn hands FIR and
 * multi-rate FIR blocks to FirMapper and MultiRateFirMapper, and MultiRateFirMapper reuses
 * FirMapper for each stage. DeviceTypeMap holds a fixed two-way table that its static constructor
 * fills once and both conversion methods read.
 */
using System.Collections.Generic;
using System.Linq;
using Core;
using SampleRate = SignalFilters.SampleRate;
using S4.Utils.Collections;
using S4.VirtualDSP;
using BELREREX.SignalProcessor.Driver.Thrift.Schema;
using FIRLimits = S4.VirtualDSP.FIRLimits;
using FIRSchema = S4.VirtualDSP.FIRSchema;
using MultiRateFIRSchema = S4.VirtualDSP.MultiRateFIRSchema;
using BlockAvailabilityMap = DspControl.Thrift.AvailabilityConverter;

namespace s4vgt
{

public class DspMapper
{
	public static DeviceProcessor MapDsp( DSPSchema schema )
	{
		var inputs  = schema.InputChannels.Select( ChannelMapper.CreateInputChannel );
		// Output channels have no top-level list in the schema, so they are gathered from every
		// input's OutputChannels and flattened. ToArray fixes them so that later uses do not run
		// the mapping again.
		var outputs = schema.InputChannels.SelectMany( input => input.OutputChannels ).Select( ChannelMapper.CreateOutputChannel ).ToArray();

		// Outputs come first in the channel array, then inputs. For example, 2 inputs with 3
		// outputs each give 6 output channels followed by 2 input channels, 8 in all, and 6 is
		// passed as the output count.
		var chans = outputs.Concat( inputs ).ToArray();

		// The schema ID serves as the processor ID and, as text, as its name.
		return new DeviceProcessor( schema.Id, outputs.Count(), chans, $"{schema.Id}", new string[] { } );
	}
}

public class ChannelMapper
{
	public static Channel CreateInputChannel( InputChannelSchema schema )
	{
		// Without a FIR block the channel lists no sample rates. With one, there is one rate per
		// FIR limit, in limit order, duplicates included.
		var okSampleRates = System.Array.Empty<SampleRate>();
		// Each channel holds at most one FIR and at most one multi-rate FIR, taken straight from
		// the schema.
		var processors = new List<FIRSchema>();

		if (schema.FIR != null)
		{
			processors.Add( FirMapper.CreateFirFilter( schema.FIR ) );
			okSampleRates = schema.FIR.Limits.Select( l => l.SampleRate )
				.Select( hz => new SampleRate( hz ) ).ToArray();
		}

		var multiRateProcessors = new List<MultiRateFIRSchema>();

		if (schema.MultiRateFIR != null)
		{
			multiRateProcessors.Add( MultiRateFirMapper.CreateMultiRateFilter( schema.MultiRateFIR ) );
		}

		// The router list starts empty; nothing in this mapping connects channels.
		return new Channel(
			schema.Id,
			ChannelMode.Input,
			okSampleRates,
			0,
			processors,
			multiRateProcessors,
			new List<Router>()
			);
	}

	public static Channel CreateOutputChannel( OutputChannelSchema schema )
	{
		// Follows the same steps as CreateInputChannel and differs only in the schema type and
		// ChannelMode.Output.
		var okSampleRates = System.Array.Empty<SampleRate>();
		var processors = new List<FIRSchema>();

		if (schema.FIR != null)
		{
			processors.Add( FirMapper.CreateFirFilter( schema.FIR ) );
			okSampleRates = schema.FIR.Limits.Select( l => l.SampleRate )
				.Select( hz => new SampleRate( hz ) ).ToArray();
		}

		var multiRateProcessors = new List<MultiRateFIRSchema>();

		if (schema.MultiRateFIR != null)
		{
			multiRateProcessors.Add( MultiRateFirMapper.CreateMultiRateFilter( schema.MultiRateFIR ) );
		}

		return new Channel(
			schema.Id,
			ChannelMode.Output,
			okSampleRates,
			0,
			processors,
			multiRateProcessors,
			new List<Router>()
			);
	}
}

internal class FirMapper
{
	private static FIRLimits FromThriftFIRLimits( BELREREX.SignalProcessor.Driver.Thrift.Schema.FIRLimits schema )
	{
		// Each Thrift limit becomes a native limit with the same sample rate and valid tap counts,
		// and its unit and absolute maximum tap values are copied over.
		return new FIRLimits(new SampleRate(schema.SampleRate), schema.ValidTapCounts)
		{
			UnitTapValue = schema.UnitTapValue,
			AbsMaxTapValue = schema.AbsMaxTapValue
		};
	}

	public static FIRSchema CreateFirFilter( BELREREX.SignalProcessor.Driver.Thrift.Schema.FIRSchema schema )
	{
		var limits = new List< FIRLimits >();
		foreach (var limit in schema.Limits)
		{
			limits.Add( FromThriftFIRLimits( limit ) );
		}
		// The limits keep their schema order, and block availability is converted by the aliased
		// AvailabilityConverter.
		return new FIRSchema( ProcessorType.Fir(), BlockAvailabilityMap.ToBlockAvailability( schema.BlockAvailable ), limits );
	}
}

internal class MultiRateFirMapper
{
	public static MultiRateFIRSchema CreateMultiRateFilter( BELREREX.SignalProcessor.Driver.Thrift.Schema.MultiRateFIRSchema schema )
	{
		var firs = new List<FIRSchema>();
		// Each stage is converted with the single-rate FIR mapper, so the stages keep their schema
		// order.
		foreach( var fir in schema.FIRSchemas )
		{
			firs.Add( FirMapper.CreateFirFilter( fir ) );
		}

		return new MultiRateFIRSchema( ProcessorType.Generic( 0 ), BlockAvailabilityMap.ToBlockAvailability( schema.BlockAvailable ), firs );
	}
}

internal static class DeviceTypeMap
{
	/// <summary>
	/// The table is keyed in both directions, so one table serves both conversions.
	/// </summary>
	private static readonly BiMap< DeviceType, BELREREX.SignalProcessor.Driver.Thrift.Configuration.DeviceType > Map;

	/// <summary>
	/// Runs once before the map is first used, and pairs each of the 12 native types with the
	/// Thrift type of the same name.
	/// </summary>
	static DeviceTypeMap()
	{
		Map = new BiMap< DeviceType, BELREREX.SignalProcessor.Driver.Thrift.Configuration.DeviceType >();

		Map.Add( DeviceType.AudioAmplifier, BELREREX.SignalProcessor.Driver.Thrift.Configuration.DeviceType.AudioAmplifier );
		Map.Add( DeviceType.Cluster,        BELREREX.SignalProcessor.Driver.Thrift.Configuration.DeviceType.Cluster );
		Map.Add( DeviceType.Cabinet,        BELREREX.SignalProcessor.Driver.Thrift.Configuration.DeviceType.Cabinet );
		Map.Add( DeviceType.Computer,       BELREREX.SignalProcessor.Driver.Thrift.Configuration.DeviceType.Computer );
		Map.Add( DeviceType.DSP,            BELREREX.SignalProcessor.Driver.Thrift.Configuration.DeviceType.DSP );
		Map.Add( DeviceType.Input,          BELREREX.SignalProcessor.Driver.Thrift.Configuration.DeviceType.Input );
		Map.Add( DeviceType.LineArray,      BELREREX.SignalProcessor.Driver.Thrift.Configuration.DeviceType.LineArray );
		Map.Add( DeviceType.MixingConsole,  BELREREX.SignalProcessor.Driver.Thrift.Configuration.DeviceType.MixingConsole );
		Map.Add( DeviceType.None,           BELREREX.SignalProcessor.Driver.Thrift.Configuration.DeviceType.None );
		Map.Add( DeviceType.Other,          BELREREX.SignalProcessor.Driver.Thrift.Configuration.DeviceType.Other );
		Map.Add( DeviceType.Output,         BELREREX.SignalProcessor.Driver.Thrift.Configuration.DeviceType.Output );
		Map.Add( DeviceType.Speaker,        BELREREX.SignalProcessor.Driver.Thrift.Configuration.DeviceType.Speaker );
	}

	public static BELREREX.SignalProcessor.Driver.Thrift.Configuration.DeviceType ToDeviceType( DeviceType type )
	{
		return Map.Get( type );
	}

	/// <summary>
	/// Get is chosen by argument type, so this call reads the reverse direction of the same table.
	/// </summary>
	public static DeviceType ToNativeDeviceType( BELREREX.SignalProcessor.Driver.Thrift.Configuration.DeviceType type )
	{
		return Map.Get( type );
	}
}
}
