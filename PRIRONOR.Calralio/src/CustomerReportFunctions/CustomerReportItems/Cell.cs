using System;

namespace PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems
{
    /// <summary>
    /// A report cell whose metadata marks column group, column type and merged span.
    /// </summary>
    [Serializable]
    public class Cell : CustomerReportItem
    {
        /// <summary>
        /// Meta-Key : Spaléte über die 2 Zellen gemerged werden
        /// </summary>
        /// <!--
        ///  Should Merging not be needed, the  <em>merged</em> may be omitted.
        /// -->
        public const string MergedCellKey = "merged";
        /// <summary>
        /// Meta-Key : Col-Group
        /// </summary>
        public const string ColumngroupKey = "ColGrp";

        /// <summary>
        /// Meta-Value : As Found for ColGroup
        /// </summary>
        public const string ColumngroupAsFoundGroup = "0";

        /// <summary>
        /// Meta-Value : As Left for ColGroup
        /// </summary>
        public const string ColumngroupAsLeftGroup = "1";


        /// <summary>
        /// Meta-Key: ColumnType
        /// </summary>
        public const string ColumntypeKey = "ColType";

        /// <summary>
        /// Meta-Value : Status for ColumnType
        /// </summary>
        public const string ColumntypeStatus = "Status";

        /// <summary>
        /// Meta-Value : WeightValue for ColumnType
        /// </summary>
        public const string ColumntypeWeightValue = "WValue";

        /// <summary>
        /// Meta-Value : Text for ColumnType
        /// </summary>
        public const string ColumntypeText = "Text";


        public Cell(string InItemId, string inTitle)
            : base(InItemId, inTitle)
        {
        }

        public Cell(string InItemId, string inTitle, string inValue)
            : base(InItemId, inTitle, inValue)
        {
        }


        /// <summary>
        /// The column group is accepted only as an integer on a cell inside a ColumnLabelRow. A
        /// merged value must be an integer. Any column type value is accepted. Other keys fall back
        /// to the base rules.
        /// </summary>
        protected override bool isMetaDataValid(string key, string value)
        {
            int intTest;

            bool b1 = Int32.TryParse(value, out intTest);

            bool b2 = ( getParent() is ColumnLabelRow );

            // The non-short-circuit & evaluates all three tests; the parse and the parent lookup
            // have already run above either way.
            if (key.Equals(ColumngroupKey) & b1 & b2)
            {        
                return true;
            }

            if (key.Equals(MergedCellKey) & b1)
            {   
                return true;
            }

            if (key.Equals(ColumntypeKey))
            {
                return true;
            }


            return base.isMetaDataValid(key, value);
        }
    }
}
