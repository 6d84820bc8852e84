/*
 * Exported provider that returns a new never-ready IReadyState on every Get call.
 */
using System.ComponentModel.Composition;

namespace jalverix
{
  [Export]
  public class NullMemoryWarningFactory : IReadyStateProvider
  {
    public IReadyState Get()
    {
      return new NullMemoryWarningState();
    }
  }
}
