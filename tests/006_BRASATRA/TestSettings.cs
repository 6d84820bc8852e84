// WinForms under Mono deadlocks now and then when several test classes make forms on their own
// threads at once, so the test classes run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method)]
    sealed class ModuleInitializerAttribute : Attribute { }
}

namespace Tests
{
    static class TestSettings
    {
        /// <summary>Mono's Control constructor makes a WinForms context current on every thread that makes a
        /// control, worker and pool threads too; xunit's runner then posts its continuations there, to a thread
        /// that never pumps them, and the test run stops. The tests make their controls with no context installed.</summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Initialize() => System.Windows.Forms.WindowsFormsSynchronizationContext.AutoInstall = false;
    }
}
