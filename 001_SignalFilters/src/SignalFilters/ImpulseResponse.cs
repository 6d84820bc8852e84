using System;
using System.Collections.Generic;
using System.Linq;

namespace SignalFilters
{
    /// <summary>
    /// Sampled impulse response with a sample rate; requires at least one sample when constructed
    /// through the public constructors.
    /// </summary>
    public class ImpulseResponse : Serialization.IPersistentObject, // Load/save Io protocol 
                           Serialization.ISerializable, // Saves/loads itself
                           Serialization.ICloneable2, // Unique object id
                           Serialization.IDescribable  // Saves to existing object
    {
        /// <summary>
        /// Persistence name of the response
        /// </summary>
        private const string ResponseKey = "_response";

        /// <summary>
        /// Persistence name of the rate
        /// </summary>
        private const string RateKey = "_rate";

        /// <summary>
        /// Persistence class name of the Impulse response 
        /// </summary>
        private const string PersistenceName = "BRASATRA.SignalProc.ImpulseResponse";

        /// <summary>
        /// Persistence type descriptor
        /// </summary>
        private static readonly Serialization.TypeDescriptor descriptor = new Serialization.TypeDescriptor(1, 0);

        /// <summary>
        /// Samples of the response
        /// </summary>
        private double[] samples;

        /// <summary>
        /// Sampling rate of the response
        /// </summary>
        private SampleRate rate;

        /// <summary>
        /// Unique id
        /// </summary>
        private readonly SignalCore.ObjectIdentity id = new SignalCore.ObjectIdentity();

        /// <summary>
        /// Private constructor for the type registry
        /// </summary>
        private ImpulseResponse()
        {
        }

        /// <summary>
        /// Constructor. Initialize response with the given length, the delta function
        /// and the rate provided
        /// </summary>
        /// <param name="rate">Sampling rate</param>
        /// <param name="length">Length in samples</param>
        public ImpulseResponse(
            SampleRate rate,
            int length)
        {
            // At least one sample is required because index 0 receives the unit impulse.
            if (length < 1)
            {
                throw new Exception("Impulse response needs at least one sample");
            }

            this.rate = rate;
            samples = new double[length];
            // The remaining samples stay zero, so a new response is a delta (pass-through) filter.
            samples[0] = 1.0;
        }


        public ImpulseResponse(
            SampleRate rate,
            ICollection<double> samples)
        {
            if (samples.Count < 1)
            {
                throw new Exception("Impulse response needs at least one sample");
            }

            this.rate = rate;
            // Copies the input, so later changes to the collection do not affect this response.
            this.samples = samples.ToArray();
        }

        #region Identity

        /// <summary>
        /// Interface implementation.  The unique id of the object.
        /// </summary>
        public SignalCore.ObjectIdentity Id => id;

        /// <summary>
        /// Interface implementation.  The persistence name of the object.
        /// </summary>
        public string TypeName => PersistenceName;

        /// <summary>
        /// Interface implementation.  The persistence type descriptor.
        /// </summary>
        public Serialization.TypeDescriptor Descriptor => descriptor;

        #endregion

        #region Persistence

        /// <summary>
        /// Interface implementation. Loads the object state from the store.
        /// </summary>
        /// <param name="store">Save data object</param>
        /// <param name="name">Name</param>
        /// <param name="context">Load context</param>
        public void Deserialize(Serialization.IStateStore store, Serialization.NodeKey name, Serialization.LoadContext context)
        {
            store.Read(name + ResponseKey, ref samples, null);
            // A missing rate loads as a zero rate.
            store.ReadStruct(name + RateKey, out rate, default(SampleRate));
        }

        /// <summary>
        /// Interface implementation. Saves the object state to the store.
        /// </summary>
        /// <param name="store">Save data object</param>
        /// <param name="name">Name</param>
        /// <param name="mode">Mode</param>
        public void Serialize(Serialization.IStateStore store, Serialization.NodeKey name, Serialization.SaveContext mode)
        {
            store.Write(name + ResponseKey, samples);
            store.WriteStruct(name + RateKey, rate);
        }

        #endregion

        /// <summary>
        /// Get the rate of the response in Hz. For a discrete time response
        /// the rate is the number of samples per second.
        /// </summary>
        public SampleRate Rate => rate;

        /// <summary>
        /// Get the length of the response
        /// </summary>
        public int Length => samples.Length;

        /// <summary>
        /// Get or set an indexed sample in the filter.
        /// </summary>
        /// <param name="i">Index</param>
        /// <returns>Sample value</returns>
        public double this[int i]
        {
            get => samples[i];
            set => samples[i] = value;
        }

        /// <summary>
        /// Resize the filter length. If the filter is lengthened, padding zeroes
        /// are added to make up the difference.  It is undefined what happens if
        /// the filter is then applied to a shorter signal or spectrum.
        /// </summary>
        /// <param name="length">Length (in samples)</param>
        /// <returns>The resized response</returns>
        public ImpulseResponse Resize(int length)
        {
            // Always returns a new object, even at the same length, so the caller may modify the
            // result freely.
            if (length == samples.Length)
            {
                // If the requested length is the same as the current one, return
                // a clone of the current filter.
                return new ImpulseResponse(rate, samples);
            }
            else
            {
                // Otherwise, create a new filter and copy from the old one.
                ImpulseResponse resized = new ImpulseResponse(rate, length);
                // Copies the overlap; when lengthening, the tail keeps the zeros from the delta
                // constructor, and when shortening, samples past the new length are dropped.
                for (int i = 0; i < Math.Min(length, samples.Length); i++)
                {
                    resized.samples[i] = samples[i];
                }
                return resized;
            }
        }

        /// <summary>
        /// Apply a gain to the response
        /// </summary>
        /// <param name="gain">Gain value</param>
        public void Scale(double gain)
        {
            for (int i = 0; i < samples.Length; i++)
            {
                samples[i] *= gain;
            }
        }

        /// <summary>
        /// Apply a gain to the response
        /// </summary>
        /// <param name="gain">Gain value</param>
        public void ScaleBy(Db gain)
        {
            for (int i = 0; i < samples.Length; i++)
            {
                // Relies on a multiplication between double and Db defined on Db.
                samples[i] *= gain;
            }
        }

        /// <summary>
        /// Save/export support. This method returns the filter coefficients in internal
        /// unscaled format as a memory buffer, to avoid copying the buffer.  The caller 
        /// must be cautious not to modify or free the returned buffer.
        /// </summary>
        /// <returns>The memory buffer</returns>
        internal double[] GetSamples()
        {
            // Returns the live array; writes through it change this response.
            return samples;
        }

        /// <summary>
        /// Registers the type for persistence.
        /// </summary>
        internal static void RegisterType()
        {
            Serialization.TypeRegistry.Process(
               PersistenceName,
               descriptor,
               CreateInstance);
        }

        /// <summary>
        /// Factory used by the type registry.
        /// </summary>
        /// <returns>New object</returns>
        private static Serialization.IPersistentObject CreateInstance()
        {
            // Leaves samples null and the rate at its default until Deserialize fills them.
            return new ImpulseResponse();
        }
    }
}
