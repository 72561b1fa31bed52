/*
 * Row subtype used as a table's column-header row; Cell accepts a numeric ColGrp metadata value
 * only when its parent is one.
 */
using System;

namespace PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems
{
    [Serializable]
    public class ColumnLabelRow : Row
    {
        public ColumnLabelRow()
            : base("")
        {
        }

        public ColumnLabelRow(string InItemId)
            : base(InItemId)
        {
        }
    }
}
