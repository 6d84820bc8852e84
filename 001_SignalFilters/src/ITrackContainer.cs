/// <summary>
/// Holds lists of scalar, value, status and notifier tracks, together with a channel selection and
/// a change stream of identities.
/// </summary>
public interface ITrackContainer
	{

		TrackList<IScalarTrack> Scalars { get; }

		TrackList<IValueTrack> Tracks { get; }

		TrackList<IStatusTrack> Groups { get; }

		TrackList<IEventNotifier> Nodes { get; }

		ChannelSelection<Identity> Selection { get; }

		ChangeStream<Identity> Changes { get; }

    }
