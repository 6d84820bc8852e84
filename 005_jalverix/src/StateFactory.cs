/*
 * MEF export that returns a new ResultSink for every job request.
 */
using System.ComponentModel.Composition;

[Export]
[Export(typeof(IRenderJobProvider))]
public class StateFactory : IRenderJobProvider
{
  public IRenderJob CreateJob ()
  {
    return new ResultSink ();
  }
}
