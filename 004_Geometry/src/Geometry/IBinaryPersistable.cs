namespace Geometry
{
    /// <summary>
    /// Marks the persistable geometry types; no member of it is called.
    /// </summary>
    public interface IBinaryPersistable
    {
    }
}
