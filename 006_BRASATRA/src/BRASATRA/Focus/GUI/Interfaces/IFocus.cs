namespace BRASATRA.Focus.GUI.Interfaces
{
    /// <summary>
    /// One main tab of the program (built by FocusFactory).
    /// </summary>
    public interface IFocus
    {
    }

    public interface IFocusFactory
    {
        IFocus Create();
    }

    /// <summary>
    /// The main window (built by FocusWindowFactory); it holds the tabs handed to AddFocus.
    /// </summary>
    public interface IFocusWindow
    {
        void AddFocus(IFocus focus);
    }

    public interface IFocusWindowFactory
    {
        IFocusWindow Create();
    }
}
