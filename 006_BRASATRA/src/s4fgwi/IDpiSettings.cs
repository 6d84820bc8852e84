namespace s4fgwi
{
    /// <summary>
    /// The DPI the views' layouts were made for (DpiSettings: 96); views scale their sizes by the screen's
    /// DPI over it.
    /// </summary>
    public interface IDpiSettings
    {
        int DesignDpi { get; }
    }
}
