/*
 * Stand-in for the signal-processor driver host (a DSP device server): what the host does for each
 * call. It holds a few DSP schemas, keeps the configuration it is sent and hands it back, switches
 * the active schema and reports its info. A configuration is checked against the schemas first and
 * refused with OperationFailed(CannotSetConfiguration) when it names an unknown schema or channel,
 * uses a block the channel doesn't have, switches off an always-on block, or has a sample rate, tap
 * count or tap value its FIR limits don't allow; an unknown schema id to switch to gives
 * OperationFailed(Other).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BELREREX.SignalProcessor.Driver.Thrift;
using BELREREX.SignalProcessor.Driver.Thrift.Configuration;
using BELREREX.SignalProcessor.Driver.Thrift.Schema;

namespace DspServer
{
    /// <summary>
    /// Checks a configuration by walking every DSP, its inputs and its outputs against the two
    /// built-in schemas, and throws on the first mismatch, so a refused configuration leaves the
    /// stored one in place. Sample rates match within a relative 1e-7, so 48000 against 48000.004
    /// passes. Each FIR's tap count must be one listed for that rate, and every tap's magnitude may
    /// be at most 4.0. An accepted candidate is stored as given and returned by GetConfiguration,
    /// under a lock it shares with the active schema id.
    /// </summary>
    public sealed class DriverService
    {
        private readonly object sync = new object();
        private readonly List<DSPSchema> schemas;
        private SystemConfiguration configuration = new SystemConfiguration(
            new List<DSPConfiguration>(), new List<Group>(), new List<Device>());
        private int activeSchemaId;

        public DriverService()
        {
            schemas = new List<DSPSchema> { FourOutputDsp(), TwoOutputDsp() };
            activeSchemaId = schemas[0].Id;
        }

        public List<DSPSchema> GetSchemas()
        {
            return schemas;
        }

        public SystemConfiguration GetConfiguration()
        {
            lock (sync)
                return configuration;
        }

        public ServerInfo GetServerInfo()
        {
            lock (sync)
                return new ServerInfo { Name = "Stand-in DSP driver", Version = "1.0", ActiveSchemaId = activeSchemaId };
        }

        public void SetActiveSchema(int schemaId)
        {
            if (schemas.All(schema => schema.Id != schemaId))
                throw new OperationFailed(Error.Other, "Unknown schema id " + schemaId);
            lock (sync)
                activeSchemaId = schemaId;
        }

        public void SetConfiguration(SystemConfiguration candidate)
        {
            foreach (var dsp in candidate.DSPConfigurations)
            {
                var schema = schemas.FirstOrDefault(s => s.Id == dsp.SchemaId)
                    ?? throw Refuse("DSP " + dsp.Id + ": unknown schema id " + dsp.SchemaId);
                foreach (var input in dsp.InputChannels)
                {
                    var inputSchema = schema.InputChannels.FirstOrDefault(s => s.Id == input.InputChannelSchemaId)
                        ?? throw Refuse("DSP " + dsp.Id + ": unknown input channel " + input.InputChannelSchemaId);
                    foreach (var output in input.OutputChannels)
                    {
                        var outputSchema = inputSchema.OutputChannels.FirstOrDefault(s => s.Id == output.OutputChannelSchemaId)
                            ?? throw Refuse("DSP " + dsp.Id + ": unknown output channel " + output.OutputChannelSchemaId);
                        string where = "DSP " + dsp.Id + " output " + output.OutputChannelSchemaId;
                        if (output.FIRBlock != null)
                            CheckFir(output.FIRBlock, outputSchema.FIR, where);
                        if (output.MultiRateFIRBlock != null)
                            CheckMultiRateFir(output.MultiRateFIRBlock, outputSchema.MultiRateFIR, where);
                    }
                }
            }
            lock (sync)
                configuration = candidate;
        }

        private static void CheckMultiRateFir(MultiRateFIR block, MultiRateFIRSchema schema, string where)
        {
            if (schema == null || schema.BlockAvailable == Availability.NotAvailable)
                throw Refuse(where + ": no multi-rate FIR block");
            if (!block.Enabled && schema.BlockAvailable == Availability.AlwaysOn)
                throw Refuse(where + ": the multi-rate FIR block is always on");
            foreach (var fir in block.FIRs)
            {
                var firSchema = schema.FIRSchemas.FirstOrDefault(s => s.Limits.Any(l => SameRate(l.SampleRate, fir.SampleRate)))
                    ?? throw Refuse(where + ": sample rate " + fir.SampleRate + " Hz not allowed");
                CheckFir(fir, firSchema, where);
            }
        }

        private static void CheckFir(FIR fir, FIRSchema schema, string where)
        {
            if (schema == null || schema.BlockAvailable == Availability.NotAvailable)
                throw Refuse(where + ": no FIR block");
            if (!fir.Enabled && schema.BlockAvailable == Availability.AlwaysOn)
                throw Refuse(where + ": the FIR block is always on");
            var limits = schema.Limits.FirstOrDefault(l => SameRate(l.SampleRate, fir.SampleRate))
                ?? throw Refuse(where + ": sample rate " + fir.SampleRate + " Hz not allowed");
            if (!limits.ValidTapCounts.Contains(fir.Taps.Count))
                throw Refuse(where + ": tap count " + fir.Taps.Count + " not allowed at " + fir.SampleRate + " Hz");
            if (fir.Taps.Any(tap => Math.Abs(tap) > limits.AbsMaxTapValue))
                throw Refuse(where + ": tap value above " + limits.AbsMaxTapValue);
        }

        private static bool SameRate(double first, double second)
        {
            return Math.Abs(1 - first / second) < 1e-7;
        }

        private static OperationFailed Refuse(string details)
        {
            return new OperationFailed(Error.CannotSetConfiguration, details);
        }

        /// <summary>
        /// Schema 1: two inputs (FIR at 48 kHz) feeding two outputs each; the outputs have an FIR
        /// at 48 or 96 kHz, output 12 also a multi-rate FIR.
        /// </summary>
        private static DSPSchema FourOutputDsp()
        {
            return new DSPSchema
            {
                Id = 1,
                InputChannels = new List<InputChannelSchema>
                {
                    Input(1, Fir(Availability.Switchable, Limits(48000, 64, 128)), Output(11, null), Output(12, MultiRate())),
                    Input(2, Fir(Availability.Switchable, Limits(48000, 64, 128)), Output(21, null), Output(22, null))
                }
            };
        }

        /// <summary>
        /// Schema 2: one input feeding two outputs whose FIR is always on, 48 kHz only.
        /// </summary>
        private static DSPSchema TwoOutputDsp()
        {
            var fir = Fir(Availability.AlwaysOn, Limits(48000, 256, 512));
            return new DSPSchema
            {
                Id = 2,
                InputChannels = new List<InputChannelSchema>
                {
                    new InputChannelSchema
                    {
                        Id = 1,
                        OutputChannels = new List<OutputChannelSchema>
                        {
                            new OutputChannelSchema { Id = 11, FIR = fir },
                            new OutputChannelSchema { Id = 12, FIR = fir }
                        }
                    }
                }
            };
        }

        private static InputChannelSchema Input(int id, FIRSchema fir, params OutputChannelSchema[] outputs)
        {
            return new InputChannelSchema { Id = id, FIR = fir, OutputChannels = outputs.ToList() };
        }

        private static OutputChannelSchema Output(int id, MultiRateFIRSchema multiRate)
        {
            var output = new OutputChannelSchema
            {
                Id = id,
                FIR = Fir(Availability.Switchable, Limits(48000, 512, 1024), Limits(96000, 1024, 2048))
            };
            if (multiRate != null)
                output.MultiRateFIR = multiRate;
            return output;
        }

        private static MultiRateFIRSchema MultiRate()
        {
            return new MultiRateFIRSchema
            {
                BlockAvailable = Availability.Switchable,
                FIRSchemas = new List<FIRSchema>
                {
                    Fir(Availability.Switchable, Limits(48000, 256)),
                    Fir(Availability.Switchable, Limits(96000, 512))
                }
            };
        }

        private static FIRSchema Fir(Availability availability, params FIRLimits[] limits)
        {
            return new FIRSchema { BlockAvailable = availability, Limits = limits.ToList() };
        }

        private static FIRLimits Limits(double sampleRate, params int[] tapCounts)
        {
            return new FIRLimits
            {
                SampleRate = sampleRate,
                ValidTapCounts = tapCounts.ToList(),
                UnitTapValue = 1.0,
                AbsMaxTapValue = 4.0
            };
        }
    }
}
