/*
 * Exported factory that builds a ModelSolver with bypassOptimization true, so no stability term is
 * added.
 */
using System.ComponentModel.Composition;
using BRASATRA.ObjectModel.Data_Processing_Logic;

[Export]
[Export(typeof(IRoomSimulator))]
public class SolverFactory : IRoomSimulator
{
    public Agent Simulate(IRenderJob sqxj, IOptimizerInputs sqxk, OptimizationSettings sqxl, IScene sqxm)
    {
        return new ModelSolver(sqxj, sqxk, sqxl, sqxm, true);
    }
}
