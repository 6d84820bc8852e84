
/*
 * Creates a new ChannelBinding per call; each one starts syncing host globals at once, and the
 * caller must dispose it.
 */
namespace App.Grid
{
    public class ChannelBindingFactory : IEditorSessionFactory
    {
        public IEditorSession OpenSession(HostContext host, CurveFactory handle)
        {
            return new ChannelBinding(host, handle);
        }
    }
}
