/// <summary>
/// Registers the two settings types on the first call only; later calls do nothing.
/// </summary>
public static class ModuleInitializer
{
    private static bool initialized;

    public static void EnsureInitialized()
    {
        if (!initialized)
        {
            OptimizationSettings2.Register();
            ObjectiveFunctionWeightFactors.Register();
            initialized = true;
        }
    }
}
