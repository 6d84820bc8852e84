namespace s4fgwi
{
    /// <summary>
    /// The DPI the views' layouts were made for (sibj: 96); views scale their sizes by the screen's
    /// DPI over it.
    /// </summary>
    public interface sibo
    {
        int DesignDpi { get; }
    }
}
