/*
 * Process builds a CoherenceSink from its five arguments and returns it as the normalizer.
 */
namespace jalverix
{
    [System.ComponentModel.Composition.Export]
    public class ImpulseResponseSinkFactory : IProcessor {
        public s4ob.INormalizer Process(IStageModel model, ISpeakerArrayCollection arrays, IObjectiveProfile profile, IFieldSolver solver, IOptimizationSession session) {
            return new CoherenceSink(model, arrays, profile, solver, session);
        }
    }
}
