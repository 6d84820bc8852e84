/*
 * Mutable holder shared by the reporter states of one reporter. ImageStore comes from the
 * constructor, DocumentBuildState.Begin sets Document, and BeginTwoColumns sets ColumnRatio.
 * TableLayoutState.OnSetup reads that ratio and stores its layout table in Table.
 */
using MigraDoc.DocumentObjectModel;
using MigraDoc.DocumentObjectModel.Tables;

namespace MigraDocReporting
{

    internal class RenderContext
    {

        private Document document;
        private TempImageStore imageStore;
        /// <summary>
        /// Share of the usable width given to the second column; the first column gets the rest, so
        /// 0.5 splits the width evenly.
        /// </summary>
        private double columnRatio = 0.5;
        private ReportDefinition definition;
        private Table table;
        public RenderContext(TempImageStore imageStore)
        {
            ImageStore = imageStore;
        }
        public Document Document
        {
            get
            {
                return document;
            }
            set
            {
                document = value;
            }
        }
        public TempImageStore ImageStore
        {
            get
            {
                return imageStore;
            }
            set
            {
                imageStore = value;
            }
        }
        public double ColumnRatio
        {
            get
            {
                return columnRatio;
            }
            set
            {
                columnRatio = value;
            }
        }
        public ReportDefinition Definition
        {
            get
            {
                return definition;
            }
            set
            {
                definition = value;
            }
        }
        public Table Table
        {
            get
            {
                return table;
            }
            set
            {
                table = value;
            }
        }


    }
}
