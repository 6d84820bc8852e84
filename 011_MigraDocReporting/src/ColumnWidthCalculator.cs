/*
 * Sizes the columns of a MigraDoc table so that a grid of text fits a given length. It measures
 * every cell with the document's Normal font through a PdfSharp measuring context. The width of a
 * merged cell is split over the columns it spans, and each column keeps its largest share. One of
 * four layouts is then chosen: equal widths for bordered tables, the widest share for every column
 * when that fits, natural widths when their sum fits, or capped widths that pass the slack on to
 * the cut columns. The method adds the columns itself and sets widths on Columns[0] to
 * Columns[ColumnCount-1]; these are the added columns only when the table started with none.
 */
using MigraDoc.DocumentObjectModel;
using MigraDoc.DocumentObjectModel.Tables;
using PdfSharp.Drawing;
namespace MigraDocReporting
{
    internal static class ColumnWidthCalculator
    {
        public static void ComputeColumnWidths(Document migrdoc, Table tbl, TableGrid style, double maxlength)
            {
            // maxlength is the available length. In Fixed mode it is first scaled by the grid's
            // ColumnWidth proportion, so 400 with 0.5 gives 200.
            Unit maxl = maxlength;

            // If relative link (relation of lengths of all columns is linear), calculate length
            if (style.WidthMode == WidthMode.Fixed) //scal_rel
                {
                maxl = maxl * style.ColumnWidth;
                }

            // Measure length of text enties
            Unit[] maxwidth = new Unit[style.ColumnCount];
            Unit maxwidthsum = new Unit(0.0);
            Unit max = new Unit(0.0);
            for (int unit = 0; unit < style.ColumnCount; unit++)
                {
                maxwidth[unit] = new Unit(0);
                }
            // Only the Normal style's name, point size and bold and italic flags are carried into
            // the XFont used for measuring.
            var normal = migrdoc.Styles["Normal"].Font;
            // The context measures in points, and each measured width is wrapped directly as a
            // Unit.
            var measure = XGraphics.CreateMeasureContext(new XSize(2000, 2000), XGraphicsUnit.Point, XPageDirection.Downwards);
            var font = new XFont(normal.Name, normal.Size.Point, (normal.Bold ? XFontStyleEx.Bold : XFontStyleEx.Regular) | (normal.Italic ? XFontStyleEx.Italic : XFontStyleEx.Regular));
            for (var column = 0; column < style.ColumnCount; column++)
                {
                // One MigraDoc column is added for each grid column, before that column's cells
                // are measured.
                tbl.AddColumn();
                for (var row = 0; row < style.RowCount; row++)
                    {
                    var m_width = measure.MeasureString(style.GetText(row, column).Text, font);
                    var width = new Unit(m_width.Width);

                    // Every measured text gets 3 mm of padding.
                    width += Unit.FromMillimeter(3);

                    var mergedColumns = 0;
                    if (style.GetCell(row, column).JoinRight > 0)
                        {
                        mergedColumns = style.GetCell(row, column).JoinRight;
                        // A merge that reaches past the last column is clipped. For example, in a
                        // 5-column grid, column 3 with JoinRight 4 gives 5-1-3 = 1, so the cell
                        // spans only column 4 as well.
                        if ((column + mergedColumns) >= (style.ColumnCount))
                            {
                            mergedColumns = style.ColumnCount - 1 - column;
                            }
                        }

                    // The padded width is split evenly over the spanned columns. A width of 90 in
                    // a cell joined to two more columns gives 30 to each of the three.
                    width /= (mergedColumns + 1);
                    for (var columni = 0; columni <= mergedColumns; columni++)
                        {
                        if (width > maxwidth[column + columni])
                            {
                            maxwidth[column + columni] = width;
                            }
                        }

                    // max holds the largest share over all cells and decides whether the second
                    // case applies.
                    if ((float)width > (float)max)
                        {
                        max = width;
                        }
                    }
                }

            //Calculate the used space of the report
            for (var columni = 0; columni < style.ColumnCount; columni++)
                {
                maxwidthsum += (Unit)maxwidth[columni];
                }

            // If the table is bordered, all columns get the same share of the available length
            if (style.Bordered)
                {
                // Bordered tables ignore the measurements, and every column gets maxl divided by
                // the column count.
                Unit absolut = (Unit)((float)maxl / style.ColumnCount);
                if (style.WidthMode == WidthMode.Fixed) //scal_rel
                    {
                    absolut = (Unit)((float)maxl / style.ColumnCount);
                    }
                for (var column = 0; column < style.ColumnCount; column++)
                    {
                    tbl.Columns[column].Width = absolut;
                    }
                }
            //SCAL_AUTO case: If the length of the longest entry is smaller than the specified maximal
            //length, we can simply set the widthit to the max. specified length
            else if ((float)max * style.ColumnCount <= (float)maxl)
                {
                // All columns take the widest share. With shares of up to 80, 4 columns and 400
                // available, Auto mode gives 80 each (320 in total), while Fixed mode widens each
                // column to 100.
                if (style.WidthMode == WidthMode.Fixed) //scal_rel
                    {
                    max = (Unit)((float)maxl / style.ColumnCount);
                    }
                for (var column = 0; column < style.ColumnCount; column++)
                    {
                    tbl.Columns[column].Width = max;
                    }
                }
            //Case: Columns are too long, but smaller than available space
            // --> Just display them
            else if ((float)maxwidthsum <= (float)maxl)
                {
                // rest stays 0 in Auto mode, so columns keep their measured widths. Fixed mode
                // spreads the spare length evenly: with 400 available and widths summing to 340
                // over 3 columns, each column gains 20.
                Unit rest = 0;

                // If relative, just distribute free space equally
                if (style.WidthMode == WidthMode.Fixed) //scal_rel
                    {
                    rest = (Unit)(((float)maxl - (float)maxwidthsum) / style.ColumnCount);
                    }

                for (var column = 0; column < style.ColumnCount; column++)
                    {
                    tbl.Columns[column].Width = (Unit)((float)maxwidth[column] + (float)rest);
                    }
                }
            //Case: Space is not sufficient --> Shorten the logest columns
            else
                {
                Unit sizeincrease = new Unit(0.0);
                Unit totalcutsize = new Unit(0.0);

                // Each column is capped at an equal share. Narrower columns keep their width and
                // add their unused room to sizeincrease; wider ones are cut to the cap, and their
                // excess is summed in totalcutsize.
                Unit maximalsize = (Unit)((float)maxl / style.ColumnCount);
                for (int columni = 0; columni < style.ColumnCount; columni++)
                    {
                    if ((float)maxwidth[columni] <= (float)maximalsize)
                        {
                        tbl.Columns[columni].Width = maxwidth[columni];
                        sizeincrease += ((Unit)((float)maximalsize - (float)maxwidth[columni]));
                        }
                    else
                        {
                        tbl.Columns[columni].Width = (Unit)maximalsize;
                        totalcutsize += ((Unit)((float)maxwidth[columni] - (float)maximalsize));
                        }
                    }
                // The slack goes to the cut columns in proportion to their excess. With 300
                // available and widths 50, 200 and 250, the cap is 100 and the slack is 50. The
                // excesses are 100 and 150, so the last two columns become 120 and 130, for a
                // total of 300. At least one column exceeds the cap in this branch, because
                // otherwise the sum would have fitted, so totalcutsize is above zero.
                for (int columni = 0; columni < style.ColumnCount; columni++)
                    {
                    if ((float)maxwidth[columni] > (float)maximalsize)
                        {
                        Unit localcutsize = (Unit)((float)maxwidth[columni] - (float)maximalsize);
                        tbl.Columns[columni].Width += ((Unit)(localcutsize.Point / totalcutsize.Point) * sizeincrease);
                        }
                    }
                }
            }
        }
    }
