/*
 * Contract for a filter that gives a complex response and carries a level, a decibel mode, enabled
 * and active flags, and per-index states that can be set, tested, cleared and counted.
 */
using System.Numerics;

public interface IFilterModel : IComplexResponse, IIdentified, IVersioned, IPersistable, ISerializable
	{
		double Level { get; set; }

        Decibel Mode { get; set; }
		bool IsEnabled { get; set; }

        bool IsActive { get; set; }

        void SetState(int index, bool value);

        bool HasState(int index);

        void ClearState(int index);

        int CountStates();
    }
