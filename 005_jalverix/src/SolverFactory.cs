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
    public Agent Simulate(IRenderJob job, IOptimizerInputs inputs, OptimizationSettings settings, IScene scene)
    {
        return new ModelSolver(job, inputs, settings, scene, true);
    }
}
