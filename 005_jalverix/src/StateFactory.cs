/*
 * MEF export that returns a new ResultSink for every job request.
 */
using System.ComponentModel.Composition;

[Export]
public class StateFactory : IRenderJobProvider
{
  public IRenderJob CreateJob ()
  {
    return new ResultSink ();
  }
}
