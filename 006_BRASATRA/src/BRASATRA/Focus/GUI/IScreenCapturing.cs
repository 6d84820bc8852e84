namespace BRASATRA.Focus.GUI
{
    /// <summary>The screen's scale: pixel values designed at 96 DPI, scaled to the screen's DPI.</summary>
    public interface IScreenCapturing
    {
        float ReturnedScale { get; }
        float Override { get; }
        float Scale { get; }
        int Write(int screenShotIndex);
    }
}
