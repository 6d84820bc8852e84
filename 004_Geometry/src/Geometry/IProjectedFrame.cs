namespace Geometry
{
    /// <summary>
    /// A frame as returned by IFrameAdapter.FromFrame; no member of it is called.
    /// </summary>
    public interface IProjectedFrame
    {
    }
}
