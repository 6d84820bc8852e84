/// <summary>
/// Opens and returns a device group.
/// </summary>
public interface IGroupFactory {
		IDeviceGroup Open();
	}
