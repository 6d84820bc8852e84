/*
 * Declares two option sets for the optimizer: how filter gains are normalized, and which weighting
 * of the optimization goal is applied.
 */
namespace BRASATRA.Simulation.SoundSystemOptimization
{
    /// <summary>
    /// Defines the filter normalization modes provided by this library.
    /// </summary>
    public enum FilterNormalizationModes
    {
        /// <summary>
        /// Employs global amplitude equalization.
        /// </summary>
        GlobalEqualization,
        /// <summary>
        /// Normalizes such that the filter with the max gain is set to a gain of 1.
        /// </summary>
        UnityMaxGain,
        /// <summary>
        /// Employs global amplitude equalization with rolloff above a maximum equalization frequency.
        /// </summary>
        GlobalEqualizationWithRolloff,
        /// <summary>
        /// Retains the shape of the reference receiver response after normalization.
        /// </summary>
        RetainReferenceReceiverResponse
    }

    /// <summary>
    /// Members have no explicit values, so they number from zero in order; inserting one shifts
    /// later values wherever they are stored or cast.
    /// </summary>
    public enum ObjectiveFunctionWeightPresets
    {
        HighLevel,
        HighSmoothness,
        Balanced,
        StrongAvoidance,
        Custom
    }
}
