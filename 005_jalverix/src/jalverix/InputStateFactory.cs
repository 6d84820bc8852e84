/*
 * Exported IStageModelFactory that returns a new AreaSource on every Create call.
 */
namespace jalverix
{
    [System.ComponentModel.Composition.Export()]
    public class InputStateFactory : IStageModelFactory
    {
        public IStageModel Create()
        {
            return new AreaSource();
        }
    }
}
