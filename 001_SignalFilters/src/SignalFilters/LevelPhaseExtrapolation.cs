/*
 * Extends a spectrum over a requested frequency list: below the first and above the last spectrum
 * frequency, the natural log of the amplitude and the unwrapped phase continue along the straight
 * line through the two outermost points, and in between the spectrum's own points are kept. Design
 * stores its arguments in fields, prepareAdjustment derives the edge values and slopes from them,
 * and calculateAdjusted assembles the result, so these steps must run in this order and each call
 * overwrites the previous call's state.
 */
using System;
using System.Collections.Generic;
using Serialization;
using SignalCore;

namespace SignalFilters
{
	/// <summary>
	/// Extends a spectrum to a given set of frequencies by extrapolating its log level and its phase
	/// linearly from the two outermost values at each end.
	/// </summary>
	public class LevelPhaseExtrapolation : IDesigner, IPersistentObject, ISerializable, ICloneable2, IDescribable
	{
        const string name = "BRASATRA.SignalProc.Operations.LevelPhaseLinearExtrapolation";

		private int N;
		private double startFr;
		private double endFr;
		private double startLevel;
		/// <summary>
		/// Slopes are per Hz, of the log amplitude or of the phase in radians.
		/// </summary>
		private double startLevelLevelSlope;
		private double endLevel;
		private double endLevelLevelSlope;
		private double startPhase;
		private double startPhaseSlope;
		private double endPhase;
		private double endPhaseSlope;
		private int outputIndex;
		private ISpectrumVector input;
		private IFrequencyList boundaryUnitedFrequencies;
		private List<double> CchamgedFrequencies;
		private List<UnwrappedAmplitudePhase> CchamgedValues;

        #region Methods

        public UnwrappedMagPhaseTransferFunction Design(ISpectrumVector input, IFrequencyList fr)
		{
			this.input = input;
			this.boundaryUnitedFrequencies = fr;

            // Perform some initialistion
            prepareAdjustment();

            // Perform the actual adjustments
            return calculateAdjusted();
        }
		#endregion
		public ObjectIdentity Id { get { return _id;} }
		public string TypeName { get { return name; } }
		public TypeDescriptor Descriptor { get { return version; } }
		public void Deserialize(IStateStore inputpoints, NodeKey trail, LoadContext call)
		{
		}
		
		public void Serialize(IStateStore inputpoints, NodeKey trail, SaveContext call)
		{
		}

		public static void Register()
		{
			TypeRegistry.Register(name, version, new DescriptorFactory(create));
		}

		private static IPersistentObject create() { return new LevelPhaseExtrapolation(); }

		#region Adjustment

		/// <summary>
		/// Needs at least two input points, and positive amplitudes so that their logarithms are
		/// finite.
		/// </summary>
		private void prepareAdjustment()
		{
			CchamgedFrequencies = new List<double>();
			CchamgedValues = new List<UnwrappedAmplitudePhase>();
			N = input.Frequencies.Count;

			startFr = input.Frequencies[0];
			endFr = input.Frequencies[N-1];

			// Levels are natural logs, so the linear extrapolation of the level becomes
			// exponential in amplitude once Math.Exp is applied to the result.
			startLevel = Math.Log(input[0].Amplitude.Value);
			startLevelLevelSlope = (Math.Log(input[1].Amplitude.Value) - startLevel)/(input.Frequencies[1] - startFr);

			endLevel = Math.Log(input[N-1].Amplitude.Value);
			endLevelLevelSlope = (endLevel - Math.Log (input [N-2].Amplitude.Value)) / (endFr - input.Frequencies[N-2]);

			startPhase = input[0].Phase.Radians;
			startPhaseSlope = (input[1].Phase.Radians - input[0].Phase.Radians)/(input.Frequencies[1] - startFr);

			endPhase = input[N-1].Phase.Radians;
			endPhaseSlope = (endPhase - input [N-2].Phase.Radians)/(endFr - input.Frequencies[N-2]);
		}

		private UnwrappedMagPhaseTransferFunction calculateAdjusted()
		{
			outputIndex = 0;

            #region First part

			// Takes requested frequencies from the start until the first one at or above startFr;
			// outputIndex is left there for the last part.
			while (outputIndex < boundaryUnitedFrequencies.Count)
			{
				if (boundaryUnitedFrequencies[outputIndex] >= startFr)
				{
					break;
				}
				CchamgedFrequencies.Add(boundaryUnitedFrequencies[outputIndex]);
				double Zxp = Math.Exp(performExtrapolation(boundaryUnitedFrequencies[outputIndex], startFr, startLevel, startLevelLevelSlope));
				double anglesxp = performExtrapolation(boundaryUnitedFrequencies[outputIndex], startFr, startPhase, startPhaseSlope);
				CchamgedValues.Add(new UnwrappedAmplitudePhase(new Amplitude(Zxp), new PhaseUnwrapped(anglesxp)));
				outputIndex++;
			}

            #endregion

            #region Middle part

			// Inside the spectrum's range the output uses the input frequencies and values, not
			// the requested frequencies.
			for (int i = 0; i < N; ++i)
			{
				CchamgedFrequencies.Add(input.Frequencies[i]);
				CchamgedValues.Add(input[i]);
			}

            #endregion

            #region Last part

			// Resumes at outputIndex and keeps only requested frequencies above endFr; those
			// within the spectrum's range are skipped.
			while (outputIndex < boundaryUnitedFrequencies.Count)
			{
				if (boundaryUnitedFrequencies[outputIndex] > endFr)
				{
					CchamgedFrequencies.Add(boundaryUnitedFrequencies[outputIndex]);
					double zxp = Math.Exp (performExtrapolation (boundaryUnitedFrequencies [outputIndex], endFr, endLevel, endLevelLevelSlope));
					double angle = performExtrapolation (boundaryUnitedFrequencies [outputIndex], endFr, endPhase, endPhaseSlope);
					CchamgedValues.Add (new UnwrappedAmplitudePhase (new Amplitude (zxp), new PhaseUnwrapped (angle)));
				}

                // Continue until end of boundaryUnitedFrequencies is reached.
				outputIndex++;
			}

            #endregion

            return new UnwrappedMagPhaseTransferFunction((IFrequencyList)new FrequencySet(CchamgedFrequencies), CchamgedValues);
		}

		/// <summary>
		/// Straight line through (fr2, Z2) with the given slope. Example: fr1 50, fr2 100, Z2 0 and
		/// slope 0.01 give -0.5, which as a log level becomes an amplitude of about 0.61.
		/// </summary>
		private double performExtrapolation(double fr1, double fr2, double Z2, double slope)
		{
			return Z2 + (fr1-fr2) * slope;
		}

        #endregion

        readonly ObjectIdentity _id = new ObjectIdentity();

		#region Version

		static readonly TypeDescriptor version = new TypeDescriptor(1, 0);

		#endregion
	}
}
