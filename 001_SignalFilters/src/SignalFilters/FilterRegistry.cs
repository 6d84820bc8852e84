namespace SignalFilters
{
    /// <summary>
    /// Provides a helper method that registers the types of this library for serialization.
    /// </summary>
    public static class FilterRegistry
    {
        private static bool registered;

        /// <summary>
        /// Ensures all types and objects defined within this library may be serialized to and from disk.
        /// </summary>
        /// <remarks>
        /// Repeated calls have no further effect.
        /// </remarks>
        public static void RegisterAll()
        {
            // Later calls return at once, so registration happens only once per process.
            if( registered )
            {
                return;
            }

            FrequencySet.Register();
            LinearFrequencySet.RegisterType();
            LogFrequencySet.RegisterType();
            ImpulseResponse.RegisterType();
            ComplexSpectrum.RegisterType();
            AmplitudeSpectrum.RegisterType();
            MagPhaseSpectrum.RegisterType();
            UnwrappedMagPhaseSpectrum.RegisterType();
            TransferFunction.RegisterType();
            MagPhaseTransferFunction.RegisterType();
            UnwrappedMagPhaseTransferFunction.RegisterType();

            FilterBank.Register();
            ButterworthLowPassFilter.Register();
            ButterworthHighPassFilter.Register();
            LowShelfFilter.Register();
            HighShelfFilter.Register();
            PeakSymmetricFilter.Register();
            DelayFilter.Register();
            GainFilter.Register();

            LevelPhaseExtrapolation.Register();
            BoundaryValueExtrusion.Register();
            ZeroPadding.Register();

            // Set only after every Register call has returned, so if one throws, the next call
            // starts again from the top.
            registered = true;
        }
    }
}
