/*
 * An IReadyState whose IsReady is always false and whose Ready event nothing raises.
 */
using System;

namespace jalverix
{
  internal class NullMemoryWarningState : IReadyState
  {
    public bool IsReady => false;

    public event Action Ready;
  }
}
