namespace BRASATRA.GUI
{
    /// <summary>The host's store of user settings (its members are not called here).</summary>
    public interface IUserSettingsService
    {
    }

    /// <summary>The user settings kept for the program's session (Properties.Settings holds the saved ones).</summary>
    public class UserSettingsService : IUserSettingsService
    {
    }

    /// <summary>A group of user settings that the host shows and keeps.</summary>
    public abstract class UserSetting
    {
    }
}
