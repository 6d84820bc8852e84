/// <summary>
/// Registers the persistable types of the signal processing module.
/// </summary>
public static class SignalProcRegistry
{
    /// <summary>
    /// Registers all types once; further calls have no effect.
    /// </summary>
    public static void EnsureRegistered()
    {
        // The flag is checked before any registration, so every call after the first complete one
        // returns here.
        if (_registered) {
            return;
        }
        // Each call hands one type's name, version and factory to the shared registry; the last
        // three calls delegate to other registrars.
        FrequencySet.RegisterType();
        LinearFrequencySet.RegisterType();
        LogFrequencySet.RegisterType();
        ImpulseResponse.RegisterType();
        SignalBlockSpectrum.RegisterType();
        SignalBlockSpectrumAmplitude.RegisterType();
        SignalBlockSpectrumMagPhase.RegisterType();
        SignalBlockSpectrumMagPhaseUnwrapped.RegisterType();
        TransferFunction.RegisterType();
        AmplitudePhaseSpectrum.RegisterType();
        UnwrappedAmplitudePhaseSpectrum.RegisterType();
        FilterBank.RegisterType();
        ButterworthLowPassFilter.RegisterType();
        ButterworthHighPassFilter.RegisterType();
        LowShelfFilter.RegisterType();
        HighShelfFilter.RegisterType();
        PeakFilter.RegisterType();
        DelayFilter.RegisterType();
        GainFilter.RegisterType();
        ConvolutionRegistrar.Register();
        SpectrumRegistrar.Register();
        WindowRegistrar.Register();
        // Set only after every call has returned, so an exception leaves the flag false and the
        // next call starts again from the first type.
        _registered = true;
    }


    private static bool _registered;
}
