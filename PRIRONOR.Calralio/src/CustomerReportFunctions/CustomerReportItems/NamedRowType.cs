namespace PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems
{
    /// <summary>
    /// Helper value used to clearify type of Row
    /// </summary>
    public enum NamedRowType
    {
        /// <summary>
        /// Zero means no row type has been set.
        /// </summary>
        None = 0,
        /// <summary>
        /// Row with one column.
        /// </summary>
        OneColumnRow,
        /// <summary>
        /// One-column row.
        /// </summary>
        OneColumnNoGridRow, // no border
        /// <summary>
        /// Row with two columns.
        /// </summary>
        TwoColumnRow,
        /// <summary>
        /// Two-column row.
        /// </summary>
        TwoColumnChecklistTableRow, // used to display checklist on customer report
        /// <summary>
        /// Two columns without a grid.
        /// </summary>
        TwoColumnNoGridRow,
        /// <summary>
        /// Two labeled columns with spacing.
        /// </summary>
        LabeledTwoColumnsWithSpaceRow,
        /// <summary>
        /// Two labeled columns, split, with spacing.
        /// </summary>
        LabeledTwoColumnsSplittedWithSpaceRow,

        /// <summary>
        /// Row with three columns.
        /// </summary>
        ThreeColumnRow,
        /// <summary>
        /// Three-column row.
        /// </summary>
        ThreeColumnNoGridTableRow, // no border
        /// <summary>
        /// Three-column checklist row.
        /// </summary>
        ThreeColumnChecklistRow, // used to display checklist on customer report with 3 columns

        /// <summary>
        /// Three labeled columns.
        /// </summary>
        LabeledThreeColumnsRow,
        /// <summary>
        /// Row with four columns.
        /// </summary>
        FourColumnRow,
        /// <summary>
        /// Four-column row.
        /// </summary>
        FourColumnNoGridRow, // no border
        /// <summary>
        /// Four labeled columns.
        /// </summary>
        LabeledFourColumnsRow,
        /// <summary>
        /// Four labeled columns with spacing.
        /// </summary>
        LabeledFourColumnsWithSpaceRow,
        /// <summary>
        /// Five labeled columns.
        /// </summary>
        LabeledFiveColumnsRow,
        // Names the reports use: a service dates row holds a date label and a date.
        ServiceDatesRow = TwoColumnRow, Undefined = None,
    }
}
