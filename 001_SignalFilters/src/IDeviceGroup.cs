/// <summary>
/// Track container whose scalar, track and group lists, selection and change feed are redeclared
/// with event-notifying types; its selection can also be set.
/// </summary>
public interface IDeviceGroup : ITrackContainer
	{

		new EventList<INamedTrack> Scalars { get; }

		new EventList<IEventTrack> Tracks { get; }

		new EventList<ITrackGroup> Groups { get; }

		new ChannelSelection<Identity> Selection { get; set; }

		new ChangeFeed<Identity> Changes { get; }

    }
