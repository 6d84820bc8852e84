/*
 * Exposes one read-only item count that an implementing type reports.
 */
namespace s4fgwi {
    
    public interface IItemCountProvider {
        int ItemCount {
            get;
        }
    }
}
