/*
 * Creates a MongoServer2 for the given settings, and that constructor starts the process right
 * away.
 */
namespace s4syno
{
    public class MongoServerFactory
    : IStorageFactory
    {
        public s4sy.IStorageClient BuildStore(IStorageSettings settings)
        {
            return new MongoServer2(settings);
        }
    }
}
