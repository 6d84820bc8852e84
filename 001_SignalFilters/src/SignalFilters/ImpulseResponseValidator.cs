/*
 * Shared precondition checks for the record stores; each throws a plain Exception with a fixed
 * message at the first violation and otherwise returns nothing.
 */
namespace SignalFilters
{
	/// <summary>
	/// Common helper functions for IRecordStore implementations.
	/// </summary>
	internal static class ImpulseResponseValidator
	{
		#region Internal static functions
		internal static void ValidateCountRange(System.Collections.Generic.ICollection<ImpulseResponse> responses, IRecordStore store)
		{
			// Bounds are inclusive and come from the store itself, so a store with Minimum and
			// Maximum of 1 accepts exactly one response.
			if (responses.Count < store.Minimum)
			{
				throw new System.Exception("Number of impulse responses is too small for the given impulse response reader/writer.");
			}
			if (responses.Count > store.Maximum)
			{
				throw new System.Exception("Number of impulse responses is too large for the given impulse response reader/writer.");
			}
		}
		
		internal static void ValidateLabelCount(System.Collections.Generic.ICollection<ImpulseResponse> responses, ResponseLabels labels)
		{
			if (responses.Count != labels.Labels.Count)
			{
				throw new System.Exception("Number of impulse response labels must match the number of impulse responses.");
			}
		}
		
		internal static void ValidateSampleRates(System.Collections.Generic.ICollection<ImpulseResponse> responses)
		{
			// Every later response is compared with the first by exact equality; an empty
			// collection makes ElementAt throw, which is why the HD2 writer runs
			// ValidateCountRange first.
			double sampleRate = System.Linq.Enumerable.ElementAt(responses, 0).Rate.Hertz;
			for (int index = 1; index < responses.Count; ++index)
			{
				if (System.Linq.Enumerable.ElementAt(responses, index).Rate.Hertz != sampleRate)
				{
					throw new System.Exception("The sample rates of all impulse responses must be equal.");
				}
			}
		}
		
		internal static void ValidateSampleCounts(System.Collections.Generic.ICollection<ImpulseResponse> responses)
		{
			// The length is held as a double, which represents every int exactly, so the
			// comparison behaves like an integer one.
			double length = System.Linq.Enumerable.ElementAt(responses, 0).Length;
			for (int index = 1; index < responses.Count; ++index)
			{
				if (System.Linq.Enumerable.ElementAt(responses, index).Length != length)
				{
					throw new System.Exception("The number of samples of all impulse responses must be equal.");
				}
			}
		}
		#endregion
	}
}
