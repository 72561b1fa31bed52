using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;

namespace PRIRONOR.Calralio.CustomerReportFunctions.ReportHelper
{
    /// <summary>
    /// Static helpers that build report tables with a column header row and append data rows whose
    /// column count must match that header.
    /// </summary>
    static public class TableBuilder
    {
        /// <summary>
        /// Create a table
        /// </summary>
        /// <returns>the table object</returns>
        static public ICustomerReportItem createAsFoundAsLeftTableWithColumnHeaderRow(string TableId, string TableTitle, string AsFoundTitle, string AsLeftTitle)
        {
            // A GroupedColumnTable is used here so the as-found and as-left header cells can carry
            // their column group metadata.
            ICustomerReportItem table = new GroupedColumnTable(TableId, TableTitle);

            ICustomerReportItem columnHeaderRow = new ColumnLabelRow();

            ICustomerReportItem col1 = new Cell("", AsFoundTitle);
            // Group metadata is added only after the Cell exists; Cell accepts the group key only
            // when its parent is a ColumnLabelRow, so validity depends on how the base class
            // checks at this point.
            col1.addMetaData( Cell.ColumngroupKey, Cell.ColumngroupAsFoundGroup);
            col1.addMetaData(Cell.ColumntypeKey, Cell.ColumntypeWeightValue);
            ICustomerReportItem col2 = new Cell("", AsLeftTitle);
            col2.addMetaData(Cell.ColumngroupKey, Cell.ColumngroupAsLeftGroup);
            col2.addMetaData(Cell.ColumntypeKey, Cell.ColumntypeWeightValue);

            // Header order fixes column order: the as-found column comes first and the as-left
            // column second.
            columnHeaderRow.addChild(ref col1);
            columnHeaderRow.addChild(ref col2);

            table.addChild(ref columnHeaderRow);

            return table;
        }

        /// <summary>
        /// Creates an As Found As Left Table With Column Header.
        /// </summary>
        /// <param name="TableId">The table identifier.</param>
        /// <param name="TableTitle">The table title.</param>
        /// <param name="titleList">The title list.</param>
        /// <param name="useAsFoundAsLeftTitle">if set to <c>true</c> [use as found as left title].</param>
        /// <returns></returns>
        static public ICustomerReportItem createAsFoundAsLeftTableWithColumnHeaderRow(string TableId, string TableTitle, System.Collections.Generic.List<string> titleList, bool useAsFoundAsLeftTitle)
        {
            // All as-found columns are added first and all as-left columns after them, so a list
            // of n titles yields 2n header cells, for example three titles give six columns.
            ICustomerReportItem table = new GroupedColumnTable(TableId, TableTitle);

            ICustomerReportItem columnHeaderRow = new ColumnLabelRow();

            //Insert As Found Titles
            foreach (string title in titleList)
            {
                string colTitle = title;
                // A title starting with a space is treated as a suffix, so " min" becomes the
                // as-found text followed by " min"; other titles are kept unless
                // useAsFoundAsLeftTitle replaces them with the bare as-found text.
                if (title.StartsWith(" "))
                    colTitle = Properties.Text.AsFound + colTitle;
                else
                    if (useAsFoundAsLeftTitle) colTitle = Properties.Text.AsFound;


                ICustomerReportItem col1 = new Cell("", colTitle);
                col1.addMetaData(Cell.ColumngroupKey, Cell.ColumngroupAsFoundGroup);
                col1.addMetaData(Cell.ColumntypeKey, Cell.ColumntypeWeightValue);
                columnHeaderRow.addChild(ref col1);
            }

            //Insert As Left Titles
            foreach (string title in titleList)
            {
                // The same prefix rule applies here as in the as-found loop, so both halves stay
                // in the same order and have matching captions.
                string colTitle = title;
                if (title.StartsWith(" "))
                    colTitle = Properties.Text.AsLeft + colTitle;
                else
                    if (useAsFoundAsLeftTitle) colTitle = Properties.Text.AsLeft;

                ICustomerReportItem col2 = new Cell("", colTitle);
                col2.addMetaData(Cell.ColumngroupKey, Cell.ColumngroupAsLeftGroup);
                col2.addMetaData(Cell.ColumntypeKey, Cell.ColumntypeWeightValue);
                columnHeaderRow.addChild(ref col2);
            }

            table.addChild(ref columnHeaderRow);

            return table;
        }
        /// <summary>
        /// Create a Single Column Table
        /// </summary>
        /// <returns>the table object</returns>
        static public ICustomerReportItem createTable(string TableId, string TableTitle, string ColumnHeader)
        {
            // A plain Table is used here, so header cells carry no column group or column type
            // metadata.
            ICustomerReportItem table = new Table(TableId, TableTitle);

            ICustomerReportItem columnHeaderRow = new ColumnLabelRow();

            ICustomerReportItem col1 = new Cell("", ColumnHeader);

            columnHeaderRow.addChild(ref col1);

            table.addChild(ref columnHeaderRow);

            return table;
        }

        /// <summary>
        /// Create a 2-Column Table
        /// </summary>
        /// <returns>the table object</returns>
        static public ICustomerReportItem createTable(string TableId, string TableTitle, string ColumnHeader1, string ColumnHeader2)
        {
            ICustomerReportItem table = new Table(TableId, TableTitle);

            ICustomerReportItem columnHeaderRow = new ColumnLabelRow();

            ICustomerReportItem col1 = new Cell("", ColumnHeader1);
            ICustomerReportItem col2 = new Cell("", ColumnHeader2);

            columnHeaderRow.addChild(ref col1);
            columnHeaderRow.addChild(ref col2);

            table.addChild(ref columnHeaderRow);

            return table;
        }

        /// <summary>
        /// Create a 3-Column Table
        /// </summary>
        /// <returns>the table object</returns>
        static public ICustomerReportItem createTable(string TableId, string TableTitle, string ColumnHeader1, string ColumnHeader2, string ColumnHeader3)
        {
            ICustomerReportItem table = new Table(TableId, TableTitle);

            ICustomerReportItem columnHeaderRow = new ColumnLabelRow();

            ICustomerReportItem col1 = new Cell("", ColumnHeader1);
            ICustomerReportItem col2 = new Cell("", ColumnHeader2);
            ICustomerReportItem col3 = new Cell("", ColumnHeader3);

            columnHeaderRow.addChild(ref col1);
            columnHeaderRow.addChild(ref col2);
            columnHeaderRow.addChild(ref col3);

            table.addChild(ref columnHeaderRow);

            return table;
        }

        /// <summary>
        /// Create a 4-Column Table
        /// </summary>
        /// <returns>the table object</returns>
        static public ICustomerReportItem createTable(string TableId, string TableTitle, string ColumnHeader1, string ColumnHeader2, string ColumnHeader3, string ColumnHeader4)
        {
            ICustomerReportItem table = new Table(TableId, TableTitle);

            ICustomerReportItem columnHeaderRow = new ColumnLabelRow();

            ICustomerReportItem col1 = new Cell("", ColumnHeader1);
            ICustomerReportItem col2 = new Cell("", ColumnHeader2);
            ICustomerReportItem col3 = new Cell("", ColumnHeader3);
            ICustomerReportItem col4 = new Cell("", ColumnHeader4);

            columnHeaderRow.addChild(ref col1);
            columnHeaderRow.addChild(ref col2);
            columnHeaderRow.addChild(ref col3);
            columnHeaderRow.addChild(ref col4);

            table.addChild(ref columnHeaderRow);

            return table;
        }

        /// <summary>
        /// Creates a table.
        /// </summary>
        /// <param name="TableId">The table identifier.</param>
        /// <param name="TableTitle">The table title.</param>
        /// <param name="ColumnHeaders">The column headers.</param>
        /// <returns></returns>
        static public ICustomerReportItem createTable(string TableId, string TableTitle, System.Collections.Generic.List<string> ColumnHeaders)
        {
            // An empty list gives a header row with no cells, so the table counts zero columns and
            // later data rows must also have zero cells.
            ICustomerReportItem table = new Table(TableId, TableTitle);

            ICustomerReportItem columnHeaderRow = new ColumnLabelRow();

            foreach (string header in ColumnHeaders)
            {
                ICustomerReportItem col1 = new Cell("", header);
                columnHeaderRow.addChild(ref col1);
            }

            table.addChild(ref columnHeaderRow);

            return table;
        }

        /// <summary>
        /// Add Data Row to 1-Col Table
        /// </summary>
        /// <param name="ioTable">The io table.</param>
        /// <param name="RowId">The row identifier.</param>
        /// <param name="RowTitle">The row title.</param>
        /// <param name="Cell1Value">The cell1 value.</param>
        static public void addDataRowToTable(Table ioTable, string RowId, string RowTitle, string Cell1Value)
        {
            //row has to match the no of columns in the table
            int noOfTableColumn = getNoOfColumns(ioTable);
            // A table with no children accepts any row width; the first row added then sets the
            // column count for the rows after it.
            int noOfTableChildren = ioTable.getNoOfChildren();

            // The check fails only when the table already has children and the column counts
            // differ, and it throws a plain Exception.
            if (1 != noOfTableColumn && noOfTableChildren != 0)
            {
                throw new System.Exception("No of Columns in the table does not match!");                
            }

            ICustomerReportItem row = new Row(RowId, RowTitle);
            // The value goes into the third constructor argument, and the id and title are left
            // empty; header cells use the title instead.
            ICustomerReportItem col1 = new Cell("", "", Cell1Value);

            row.addChild(ref col1);

            ioTable.addChild(ref row);
        }

        /// <summary>
        /// Add Data-Row to 2-Column-Table
        /// </summary>
        /// <param name="ioTable">The io table.</param>
        /// <param name="RowId">The row identifier.</param>
        /// <param name="RowTitle">The row title.</param>
        /// <param name="Cell1Value">The cell1 value.</param>
        /// <param name="Cell2Value">The cell2 value.</param>
        static public void addDataRowToTable(Table ioTable, string RowId, string RowTitle, string Cell1Value, string Cell2Value)
        {
            //row has to match the no of columns in the table
            int noOfTableColumn = getNoOfColumns(ioTable);
            int noOfTableChildren = ioTable.getNoOfChildren();

            if (2 != noOfTableColumn && noOfTableChildren != 0)
            {
                throw new System.Exception("No of Columns in the table does not match!");
            }

            ICustomerReportItem row = new Row(RowId, RowTitle);
            ICustomerReportItem col1 = new Cell("", "", Cell1Value);
            ICustomerReportItem col2 = new Cell("", "", Cell2Value);

            row.addChild(ref col1);
            row.addChild(ref col2);

            ioTable.addChild(ref row);
        }

        /// <summary>
        /// Add Data-Row to 3-Column-Table
        /// </summary>
        /// <param name="ioTable">The io table.</param>
        /// <param name="RowId">The row identifier.</param>
        /// <param name="RowTitle">The row title.</param>
        /// <param name="Cell1Value">The cell1 value.</param>
        /// <param name="Cell2Value">The cell2 value.</param>
        /// <param name="Cell3Value">The cell3 value.</param>
        static public void addDataRowToTable(Table ioTable, string RowId, string RowTitle, string Cell1Value, string Cell2Value, string Cell3Value)
        {
            //row has to match the no of columns in the table
            int noOfTableColumn = getNoOfColumns(ioTable);
            int noOfTableChildren = ioTable.getNoOfChildren();

            if (3 != noOfTableColumn && noOfTableChildren != 0)
            {
                throw new System.Exception("No of Columns in the table does not match!");                
            }

            ICustomerReportItem row = new Row(RowId, RowTitle);
            ICustomerReportItem col1 = new Cell("", "", Cell1Value);
            ICustomerReportItem col2 = new Cell("", "", Cell2Value);
            ICustomerReportItem col3 = new Cell("", "", Cell3Value);

            row.addChild(ref col1);
            row.addChild(ref col2);
            row.addChild(ref col3);

            ioTable.addChild(ref row);
        }

        /// <summary>
        /// Add Data-Row to 4-Column-Table
        /// </summary>
        /// <param name="ioTable">The io table.</param>
        /// <param name="RowId">The row identifier.</param>
        /// <param name="RowTitle">The row title.</param>
        /// <param name="Cell1Value">The cell1 value.</param>
        /// <param name="Cell2Value">The cell2 value.</param>
        /// <param name="Cell3Value">The cell3 value.</param>
        /// <param name="Cell4Value">The cell4 value.</param>
        static public void addDataRowToTable(Table ioTable, string RowId, string RowTitle, string Cell1Value, string Cell2Value, string Cell3Value, string Cell4Value)
        {
            //row has to match the no of columns in the table
            int noOfTableColumn = getNoOfColumns(ioTable);
            int noOfTableChildren = ioTable.getNoOfChildren();

            if (4 != noOfTableColumn && noOfTableChildren != 0)
            {
                throw new System.Exception("No of Columns in the table does not match!");
            }

            ICustomerReportItem row = new Row(RowId, RowTitle);
            ICustomerReportItem col1 = new Cell("", "", Cell1Value);
            ICustomerReportItem col2 = new Cell("", "", Cell2Value);
            ICustomerReportItem col3 = new Cell("", "", Cell3Value);
            ICustomerReportItem col4 = new Cell("", "", Cell4Value);

            row.addChild(ref col1);
            row.addChild(ref col2);
            row.addChild(ref col3);
            row.addChild(ref col4);

            ioTable.addChild(ref row);
        }

        /// <summary>
        /// Adds a DataRow to the Table.
        /// </summary>
        /// <param name="ioTable">The io table.</param>
        /// <param name="RowId">The row identifier.</param>
        /// <param name="RowTitle">The row title.</param>
        /// <param name="CellValues">The cell values.</param>
        static public void addDataRowToTable(Table ioTable, string RowId, string RowTitle, System.Collections.Generic.List<string> CellValues)
        {
            //row has to match the no of columns in the table
            int noOfTableColumn = getNoOfColumns(ioTable);
            int noOfTableChildren = ioTable.getNoOfChildren();

            // The row width here is the list count, so merged cells cannot be expressed through
            // this overload.
            if (CellValues.Count != noOfTableColumn && noOfTableChildren != 0)
            {
                throw new System.Exception("No of Columns in the table does not match!");
            }

            ICustomerReportItem row = new Row(RowId, RowTitle);

            foreach (string CellValue in CellValues)
            {
                ICustomerReportItem col = new Cell("", "", CellValue);
                row.addChild(ref col);
            }

            ioTable.addChild(ref row);
        }

        /// <summary>
        /// Adds a DataRow to the Table.
        /// </summary>
        /// <param name="ioTable">The io table.</param>
        /// <param name="row">The row.</param>
        static public void addDataRowToTable(Table ioTable, Row row)
        {
            //row has to match the no of columns in the table
            int noOfTableColumn = getNoOfColumns(ioTable);
            int noOfTableChildren = ioTable.getNoOfChildren();


            // A prebuilt row is measured with its merged spans, so a row holding one cell marked
            // merged "2" fits a two-column table.
            if (getNoOfColumns(row) != noOfTableColumn && noOfTableChildren != 0)
            {
                throw new System.Exception("No of Columns in the table does not match!");
            }

            // The row is added as given without copying, so later changes to it show up in the
            // table.
            ICustomerReportItem tableRow = row;

            ioTable.addChild(ref tableRow);
        }

        /// <summary>
        /// Get Number of Columns of this Row (including the merged cell count)
        /// </summary>
        /// <param name="inRow">The in row.</param>
        /// <returns>the number of columns of the row</returns>
        private static int getNoOfColumns(Row inRow)
        {
            // Counts logical columns: each Cell adds its merged span, or 1 if it has none. For
            // example, cells with no key, with "2" and with "x" give 1 + 2 + 1 = 4.
            int mergedColumns = 0;

            int currentColumn = 0;

            //Loop over all Columns in the Row
            while (currentColumn < inRow.getNoOfChildren())
            {
                ICustomerReportItem curCell = inRow.getChild(currentColumn);

                //is child a cell-object ?
                if (curCell is Cell)
                {
                    string mergedCell;

                    //get the merged cell attribut
                    if (curCell.getMetaData().TryGetValue(Cell.MergedCellKey, out mergedCell))
                    {
                        try
                        {
                            //add the merged cell column count
                            int mergedColumn = int.Parse(mergedCell);
                            mergedColumns = mergedColumns + mergedColumn; //the cell counts itself
                        }
                        catch (System.Exception )
                        {
                            //no number specified -> count as single cell
                            mergedColumns++;
                        }                        
                    }
                    else
                    {
                        //any unknown cell is counted as a single cell
                        mergedColumns++;
                    }

                }
                currentColumn++;

            }


            return mergedColumns;
        }

        /// <summary>
        /// Get Number of Columns of the Table
        /// </summary>
        /// <param name="inTable">The in table.</param>
        /// <returns>the number of columns of the table</returns>
        public static int getNoOfColumns(Table inTable)
        {
            // The column label row defines the width; the first data row is used only when the
            // table has no label row.
            int dataChildIndex = getChildIndexOfFirstColumnLableRow(inTable);

            //couldn't get the ColumnLabel Row index ?
            if (0 > dataChildIndex)
            {
                //try to get the first data row index
                dataChildIndex = getChildIndexOfFirstDataRow(inTable);
            }

            if (0 > dataChildIndex)
            {
                // -1 means no rows. The add methods still proceed on an empty table because they
                // also require existing children before they throw.
                return -1;
            }
            // The cast assumes that the found child is a Row, which both index searches guarantee.
            return getNoOfColumns((Row)inTable.getChild(dataChildIndex));
        }

        /// <summary>
        /// Gets the child index of first data row.
        /// </summary>
        /// <param name="inTable">The in table.</param>
        /// <returns>the child index</returns>
        public static int getChildIndexOfFirstDataRow(Table inTable)
        {
            int NoOfChildren = inTable.getNoOfChildren();

            //Search for ColumnLabelRow
            for (int i = 0; i < NoOfChildren; i++)
            {
                ICustomerReportItem curChild = inTable.getChild(i);
                //Test for Row
                if ((curChild is Row) && (! (curChild is ColumnLabelRow)))
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Gets the child index of first column lable row.
        /// </summary>
        /// <param name="inTable">The in table.</param>
        /// <returns>the child index</returns>
        public static int getChildIndexOfFirstColumnLableRow(Table inTable)
        {
            int NoOfChildren = inTable.getNoOfChildren();

            //Search for ColumnLabelRow
            for (int i = 0; i < NoOfChildren; i++)
            {
                ICustomerReportItem curChild = inTable.getChild(i);
                //Test for Row
                if (curChild is ColumnLabelRow)
                {
                    return i;
                }
            }

            return -1;
        }

        
    }
}
