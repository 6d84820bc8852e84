/*
 * A titled and categorized collection, spanning a first and a last index, that stores impulse
 * responses to a named file with options and loads them back.
 */
using System.Collections.Generic;

public interface IEntryCollection
	{
		string Title { get; }

        string Category { get; }

        int FirstIndex { get; }

        int LastIndex { get; }

		void Store(string fileName, ICollection<ImpulseResponse> responses, StoreOptions options);

        ICollection<ImpulseResponse> Load(string fileName);
	}
