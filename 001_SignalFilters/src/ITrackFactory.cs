/// <summary>
/// Creates an event track from an event handle.
/// </summary>
public interface ITrackFactory {
		IEventTrack Create(EventHandle handle);
	}
