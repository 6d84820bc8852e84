/*
 * Implements IDocumentModel by creating table elements, an empty root group and image elements for
 * the report model.
 */
using System;
using BRASATRA.Report.ReportModel;


namespace MigraDocReporting
{
    public class ElementFactory : IDocumentModel
    {
        public ITableModel GetCell(int numberOfRows, int numberOfColumns)
        {
            // Both counts must be at least 1. Otherwise an ArgumentException whose message is the
            // parameter name is thrown before TableGrid runs its own check.
            Validate(numberOfRows, "rows");
            Validate(numberOfColumns, "columns");

            return new TableElement(numberOfRows, numberOfColumns);
        }

        public ICompositeElement GetRoot() 
        {
            return new ElementGroup();
        }

        private void Validate(object value, string paramName)
        {
            if (value == null)
            {
                throw new ArgumentNullException(paramName);
            }
        }
        private void Validate(int value, string paramName)
        {
            if (value < 1)
            {
                throw new ArgumentException(paramName);
            }
        }

        public IElement CreateImage(System.Drawing.Image bitmap, string name, double scale)
        {
            // The scale is narrowed to float, and ImageElement throws if it is above 1.
            return new ImageElement(bitmap, name, (float)scale);
        }
    }
}
