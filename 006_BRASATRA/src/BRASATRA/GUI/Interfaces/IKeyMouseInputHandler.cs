using System.Windows.Forms;

namespace BRASATRA.GUI.Interfaces
{
    /// <summary>Takes the key and mouse events a host window passes on.</summary>
    public interface IKeyMouseInputHandler
    {
        void HandleKeyEvent(KeyEventArgs e);
        void HandleMouseEvent(MouseEventArgs e);
    }
}
