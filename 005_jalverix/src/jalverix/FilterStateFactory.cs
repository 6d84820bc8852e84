/*
 * Each Open call returns a new, separate ResultSource session.
 */
namespace jalverix
{
    [System.ComponentModel.Composition.Export]
    public class FilterStateFactory : ISessionFactory {
        public IOptimizationSession Open() {
            return new ResultSource();
        }
    }
}
