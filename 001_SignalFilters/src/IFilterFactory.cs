using System.Collections.Generic;

/// <summary>
/// Combines a collection of complex responses into one filter model.
/// </summary>
public interface IFilterFactory {
		IFilterModel Create(ICollection<IComplexResponse> responses);
	}
