namespace PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems
{
    /// <summary>
    /// Helper value used to clearify type of table
    /// </summary>
    public enum NamedTableType
    {
        /// <summary>
        /// Zero means no table type has been set.
        /// </summary>
        None = 0,
        /// <summary>
        /// Table with one column.
        /// </summary>
        OneColumnTable,
        /// <summary>
        /// One-column table.
        /// </summary>
        OneColumnNoGridTable, // no border
        /// <summary>
        /// Table with two columns.
        /// </summary>
        TwoColumnTable,
        /// <summary>
        /// Two-column checklist table.
        /// </summary>
        TwoColumnChecklistTable, // only used to display checklist on customer report
        /// <summary>
        /// Two columns without a grid.
        /// </summary>
        TwoColumnNoGridTable,
        /// <summary>
        /// Two labeled columns with spacing.
        /// </summary>
        LabeledTwoColumnsWithSpaceTable,
        /// <summary>
        /// Two labeled columns, split, with spacing.
        /// </summary>
        LabeledTwoColumnsSplittedWithSpaceTable,

        /// <summary>
        /// Table with three columns.
        /// </summary>
        ThreeColumnTable,
        /// <summary>
        /// Three-column table.
        /// </summary>
        ThreeColumnNoGridTable, // no border
        /// <summary>
        /// Three-column checklist table.
        /// </summary>
        ThreeColumnChecklistTable, // only used to display checklist on customer report with 3 columns

        /// <summary>
        /// Three labeled columns.
        /// </summary>
        LabeledThreeColumnsTable,
        /// <summary>
        /// Table with four columns.
        /// </summary>
        FourColumnTable,
        /// <summary>
        /// Four-column table.
        /// </summary>
        FourColumnNoGridTable, // no border
        /// <summary>
        /// Four labeled columns.
        /// </summary>
        LabeledFourColumnsTable,
        /// <summary>
        /// Four labeled columns with spacing.
        /// </summary>
        LabeledFourColumnsWithSpaceTable,
        /// <summary>
        /// Five labeled columns.
        /// </summary>
        LabeledFiveColumnsTable,

        //---------------------------plots
        OnePictureTable,
        /// <summary>
        /// Holds two pictures; the picture tables come after the column tables.
        /// </summary>
        TwoPictureTable,
        // Names the reports use: the test results table holds its dates rows, two columns each.
        TestResultsTable = TwoColumnTable, TWOCOLUMN = TwoColumnTable, THREECOLUMN = ThreeColumnTable, Undefined = None,
    }
}
