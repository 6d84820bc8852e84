/*
 * Gives access to a root composite element and to table models by row and column.
 */
namespace MigraDocReporting
{
    public interface IDocumentModel
    {
        ITableModel GetCell(int row, int column);
        ICompositeElement GetRoot();
    }
}
