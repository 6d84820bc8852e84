/*
 * Exported ISolverRunner whose Run builds a WeightedFitSink on the given inputs with
 * omitSquaredTerm true, so the squared log term is omitted.
 */
using s4ob;

namespace jalverix
{
    [System.ComponentModel.Composition.Export()]
    public class WeightedFitSinkFactory : ISolverRunner
    {
        public INormalizer Run(IOptimizationSession session, IFilterDesignCollection designs, IObjectiveSettings settings,
            IOptimizationContext context)
        {
            return new WeightedFitSink(session, designs, settings, context, true);
        }
    }
}
