/*
 * Exported IContextFactory that returns a new OptimizationInput on every Create call.
 */
namespace jalverix
{
    [System.ComponentModel.Composition.Export()]
    public class OutputSinkFactory : IContextFactory
    {
        public IOptimizationContext Create()
        {
            return new OptimizationInput();
        }
    }
}
