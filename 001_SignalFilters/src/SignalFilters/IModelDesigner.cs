using Serialization;

namespace SignalFilters
{
    /// <summary>
    ///     Defines the member providing the Super Resonance filter classes.
    /// </summary>
    public interface IModelDesigner
    {
        /// <summary>
        ///     Returns an instance of the specified filter model.
        /// </summary>
        /// <param name="kind">Type of the filter.</param>
        /// <param name="sequence">The filter variant.</param>
        /// <param name="order">The filter degree. The default is 2.</param>
        /// <param name="groupDelay">The group delay.</param>
        /// <returns>An instance of the specified filter type.</returns>
        IResponseModel CreateMagnitudeModel(ResponseKind kind = ResponseKind.Magnitude, Sequence sequence = Sequence.First, int order = 2, double groupDelay = 1000);
        /// <summary>
        ///     Returns an instance of the specified filter model.
        /// </summary>
        /// <param name="kind">Type of the filter.</param>
        /// <param name="sequence">The filter variant.</param>
        /// <param name="order">The filter degree.</param>
        /// <param name="groupDelay">The group delay.</param>
        /// <returns>Instance of the requested filter.</returns>
        IResponseModel CreatePhaseModel(ResponseKind kind = ResponseKind.Magnitude, Sequence sequence = Sequence.First, int order = 2, double groupDelay = 1000);
        /// <summary>
        ///     Returns an instance of the specified filter model.
        /// </summary>
        /// <param name="kind">Type of the filter.</param>
        /// <param name="sequence">The filter variant.</param>
        /// <param name="order">The filter degree.</param>
        /// <param name="groupDelay">The group delay.</param>
        /// <param name="ripple">The notch depth (ripple) in dB.</param>
        /// <returns>Instance of the specified filter.</returns>
        IResponseModel CreateGroupDelayModel(ResponseKind kind = ResponseKind.Magnitude, Sequence sequence = Sequence.First, int order = 2, double groupDelay = 1000, double ripple = 1);
        /// <summary>
        ///  Gets a chebyshev inverse (peaking) filter instance, containing the discrete (yet normalized) raw prototype frequency response.
        /// </summary>
        /// <param name="filterCutOffFrequency">The passband slope frequency, the group delay is shifted to.</param>
        /// <param name="sectionsOfBiquad">The filter degree to implement as serial biquad sections.</param>
        /// <param name="offsetOrEpsilonRipple">The sub-filter's transmission offset relative to the skewed element.</param>
        /// <returns>The filter instance, based on the supplied parameters.</returns>
        IResponseModel CreateChebyshevModel(double filterCutOffFrequency = 1000, double sectionsOfBiquad = 1, double offsetOrEpsilonRipple = 10);
        /// <summary>
        ///  Gets a chebyshev inverse (notching) filter instance, containing the discrete (yet normalized) raw prototype frequency response.
        /// </summary>
        /// <param name="filterCutOffFrequency">The passband slope frequency, the group delay is shifted to.</param>
        /// <param name="sectionsOfBiquad">The filter degree to implement as serial biquad sections.</param>
        /// <param name="offsetOrEpsilonRipple">The sub-filter's transmission offset relative to the skewed element.</param>
        /// <returns>The filter instance, based on the supplied parameters.</returns>
        IResponseModel CreateInverseChebyshevModel(double filterCutOffFrequency = 1000, double sectionsOfBiquad = 1, double offsetOrEpsilonRipple = 10);
        /// <summary>
        ///     Returns an instance of the summed filter model with the specified filter degree.
        /// </summary>
        /// <param name="order">The filter degree. The default is 2.</param>
        /// <param name="groupDelay">The group delay.</param>
        /// <param name="cutOffFrequency">The filter cutoff frequency.</param>
        /// <param name="ripple">The ripple in dB.</param>
        /// <returns>An instance of the summed filter model.</returns>
        IResponseModel CreateSummedModel(int order = 2, double groupDelay = 1000, double cutOffFrequency = 1, double ripple = 10);
        /// <summary>
        ///     Returns an instance of the gain summed filter model with the specified filter degree.
        /// </summary>
        /// <param name="order">The filter degree.</param>
        /// <param name="groupDelay">The group delay.</param>
        /// <param name="cutOffFrequency">The filter cutoff frequency.</param>
        /// <param name="ripple">The ripple in dB.</param>
        /// <returns>An instance of the gain summed filter model.</returns>
        IResponseModel CreateGainSumModel(int order = 2, double groupDelay = 1000, double cutOffFrequency = 1, double ripple = 10);
    }
}
