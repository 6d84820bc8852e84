/// <summary>
/// Creates a named track from an event handle.
/// </summary>
public interface IScalarFactory {
		INamedTrack Create(EventHandle handle);
	}
