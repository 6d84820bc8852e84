/*
 * s4lo (the load/save roles of 010_Persistence): a package's content is an entity that saves
 * itself (Persistence.IReplicaReader) and loads itself (Persistence.IReplicaWriter).
 */
namespace s4lo
{
    public interface ISaveableEntity : Persistence.IReplicaWriter, Persistence.IReplicaReader
    {
    }
}
