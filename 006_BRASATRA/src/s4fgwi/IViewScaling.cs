/*
 * Exposes horizontal, vertical and font scale factors, plus a method that scales an integer value.
 */
namespace s4fgwi {
    
    public interface IViewScaling {
        float ScaleX {
            get;
        }
        
        float ScaleY {
            get;
        }
        
        float FontScale {
            get;
        }
        
        int Scale(int value);
    }
}
