/// <summary>
/// Binds a device group into an event list of notifier-typed class items.
/// </summary>
public interface IEventBinder<T> where T : class, IEventNotifier {
		EventList<T> Bind(IDeviceGroup group);
	}
