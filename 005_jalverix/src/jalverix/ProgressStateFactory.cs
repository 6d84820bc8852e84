/*
 * Exported factory that wraps a compute node in a new ProgressState, which posts its raises
 * through the dispatcher given at construction.
 */
using System.ComponentModel.Composition;

namespace jalverix
{
	[Export]
	public class ProgressStateFactory : IMeasurementFactory
	{
		public ProgressStateFactory( IDispatcher dispatcher )
		{
			this._dispatcher = dispatcher;
		}

		public IMeasurement Create( s4ob.IComputeNode dataObject )
		{
			return new ProgressState( dataObject, this._dispatcher );
		}

		private readonly IDispatcher _dispatcher;
	}
}
