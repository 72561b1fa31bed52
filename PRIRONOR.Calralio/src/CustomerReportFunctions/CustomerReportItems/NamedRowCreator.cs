/*
 * Static factories build NamedRow objects from a label, a key and up to five column strings,
 * tagging each row with a fixed type string that matches the factory's own name. The NamedRow
 * dispatcher picks a factory by NamedRowType and forwards only as many column values as that
 * layout takes. Its list overload first turns a List into five positional arguments through
 * getStringFromList, which yields null for missing positions. The picture factories are called
 * directly and attach image data as metadata after the row is built.
 */
namespace PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems
{
    public class NamedRowCreator
    {
        /// <summary>
        /// Reads the ItemNo-th entry counting from 1, or null when the list is null or ItemNo lies
        /// outside 1..Count; for a list of three, ItemNo 3 gives list[2] and ItemNo 0 or 4 gives
        /// null.
        /// </summary>
        public static string getStringFromList(System.Collections.Generic.List<string> list, int ItemNo)
        {
            // A null list or a position below 1 returns null before the list is touched.
            if (list == null || 1 > ItemNo)
                return null;
            // Checked before indexing so a position past the end returns null instead of throwing.
            if (ItemNo > list.Count)
                return null;

            // Converts the 1-based position to the 0-based list index.
            return list[ItemNo - 1];
        }

        /// <summary>
        /// Always reads positions 1 to 5, so entries past the fifth are ignored, and missing
        /// positions arrive as null instead of the empty-string defaults of the other overload; a
        /// two-entry list with FourColumnRow gives columns 3 and 4 as null.
        /// </summary>
        public static NamedRow NamedRow(NamedRowType rowType, string attrLabelValue, string attrKeyValue, System.Collections.Generic.List<string> attrColumnList)
        {
            return NamedRow(rowType,
                attrLabelValue,
                attrKeyValue,
                getStringFromList(attrColumnList, 1),
                getStringFromList(attrColumnList, 2),
                getStringFromList(attrColumnList, 3),
                getStringFromList(attrColumnList, 4),
                getStringFromList(attrColumnList, 5));
        }

        /// <summary>
        /// Omitted column arguments default to empty strings. Each case forwards just the leading
        /// columns its layout uses and drops the rest: TwoColumnRow called with five columns keeps
        /// columns 1 and 2.
        /// </summary>
        public static NamedRow NamedRow(NamedRowType rowType, 
            string attrLabelValue = "", 
            string attrKeyValue = "", 
            string attrColumn1Value = "", 
            string attrColumn2Value = "", 
            string attrColumn3Value = "", 
            string attrColumn4Value = "", 
            string attrColumn5Value = "")
        {
            switch (rowType)
            {
                // None and any value without a case below both yield null rather than a row.
                case NamedRowType.None:
                    return null;
                case NamedRowType.OneColumnRow:
                    return OneColumnRow(attrLabelValue, attrKeyValue, attrColumn1Value);
                case NamedRowType.OneColumnNoGridRow:
                    return OneColumnNoGridRow(attrLabelValue, attrKeyValue, attrColumn1Value);
                case NamedRowType.TwoColumnRow:
                    return TwoColumnRow(attrLabelValue, attrKeyValue, attrColumn1Value, attrColumn2Value);
                // The checklist variant forwards the same two columns as TwoColumnRow.
                case NamedRowType.TwoColumnChecklistTableRow:
                    return TwoColumnChecklistTableRow(attrLabelValue, attrKeyValue, attrColumn1Value, attrColumn2Value);
                case NamedRowType.TwoColumnNoGridRow:
                    return TwoColumnNoGridRow(attrLabelValue, attrKeyValue, attrColumn1Value, attrColumn2Value);
                case NamedRowType.LabeledTwoColumnsWithSpaceRow:
                    return LabeledTwoColumnsWithSpaceRow(attrLabelValue, attrKeyValue, attrColumn1Value, attrColumn2Value);
                // Despite its two-column name, this layout forwards four column values.
                case NamedRowType.LabeledTwoColumnsSplittedWithSpaceRow:
                    return LabeledTwoColumnsSplittedWithSpaceRow(attrLabelValue, attrKeyValue, attrColumn1Value, attrColumn2Value, attrColumn3Value, attrColumn4Value);
                case NamedRowType.ThreeColumnRow:
                    return ThreeColumnRow(attrLabelValue, attrKeyValue, attrColumn1Value, attrColumn2Value, attrColumn3Value);
                // The enum member is named ThreeColumnNoGridTableRow, but the row is built by
                // ThreeColumnNoGridRow and carries that type string.
                case NamedRowType.ThreeColumnNoGridTableRow:
                    return ThreeColumnNoGridRow(attrLabelValue, attrKeyValue, attrColumn1Value, attrColumn2Value, attrColumn3Value);
                case NamedRowType.ThreeColumnChecklistRow:
                    return ThreeColumnChecklistRow(attrLabelValue, attrKeyValue, attrColumn1Value, attrColumn2Value, attrColumn3Value);
                case NamedRowType.LabeledThreeColumnsRow:
                    return LabeledThreeColumnsRow(attrLabelValue, attrKeyValue, attrColumn1Value, attrColumn2Value, attrColumn3Value);
                // The four-column cases each forward columns 1 to 4.
                case NamedRowType.FourColumnRow:
                    return FourColumnRow(attrLabelValue, attrKeyValue, attrColumn1Value, attrColumn2Value, attrColumn3Value, attrColumn4Value);
                case NamedRowType.FourColumnNoGridRow:
                    return FourColumnNoGridRow(attrLabelValue, attrKeyValue, attrColumn1Value, attrColumn2Value, attrColumn3Value, attrColumn4Value);
                case NamedRowType.LabeledFourColumnsRow:
                    return LabeledFourColumnsRow(attrLabelValue, attrKeyValue, attrColumn1Value, attrColumn2Value, attrColumn3Value, attrColumn4Value);
                case NamedRowType.LabeledFourColumnsWithSpaceRow:
                    return LabeledFourColumnsWithSpaceRow(attrLabelValue, attrKeyValue, attrColumn1Value, attrColumn2Value, attrColumn3Value, attrColumn4Value);
                // The only case that forwards the fifth column.
                case NamedRowType.LabeledFiveColumnsRow:
                    return LabeledFiveColumnsRow( attrLabelValue,  attrKeyValue,  attrColumn1Value,  attrColumn2Value,  attrColumn3Value,  attrColumn4Value,  attrColumn5Value);
                // OnePictureRow and TwoPictureRow have no case in this switch, so this dispatcher
                // never produces them.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Every factory passes its own name as the row's type string, then label, key and its
        /// column values in order.
        /// </summary>
        public static NamedRow OneColumnRow(string attrLabelValue, string attrKeyValue, string attrColumn1Value)
        {
            return new NamedRow("OneColumnRow", attrLabelValue, attrKeyValue, attrColumn1Value);
        }

        /// <summary>
        /// Takes the same values as OneColumnRow; only the type string differs.
        /// </summary>
        public static NamedRow OneColumnNoGridRow(string attrLabelValue, string attrKeyValue, string attrColumn1Value)
        {
            return new NamedRow("OneColumnNoGridRow", attrLabelValue, attrKeyValue, attrColumn1Value);
        }

        public static NamedRow TwoColumnRow(string attrLabelValue, string attrKeyValue, string attrColumn1Value, string attrColumn2Value)
        {
            return new NamedRow("TwoColumnRow", attrLabelValue, attrKeyValue, attrColumn1Value, attrColumn2Value);
        }
        
        /// <summary>
        /// Same values as TwoColumnRow under a different type string.
        /// </summary>
        public static NamedRow TwoColumnChecklistTableRow(string attrLabelValue, string attrKeyValue, string attrColumn1Value, string attrColumn2Value)
        {
            return new NamedRow("TwoColumnChecklistTableRow", attrLabelValue, attrKeyValue, attrColumn1Value, attrColumn2Value);
        }

        /// <summary>
        /// Same values as TwoColumnRow, tagged with the NoGrid type string.
        /// </summary>
        public static NamedRow TwoColumnNoGridRow(string attrLabelValue, string attrKeyValue, string attrColumn1Value, string attrColumn2Value)
        {
            return new NamedRow("TwoColumnNoGridRow", attrLabelValue, attrKeyValue, attrColumn1Value, attrColumn2Value);
        }

        public static NamedRow LabeledTwoColumnsWithSpaceRow(string attrLabelValue, string attrKeyValue, string attrColumn1Value, string attrColumn2Value)
        {
            return new NamedRow("LabeledTwoColumnsWithSpaceRow", attrLabelValue, attrKeyValue, attrColumn1Value, attrColumn2Value);
        }

        /// <summary>
        /// Columns 1 to 4 are passed in order after label and key.
        /// </summary>
        public static NamedRow LabeledTwoColumnsSplittedWithSpaceRow(string attrLabelValue, string attrKeyValue, string attrColumn1Value, string attrColumn2Value, string attrColumn3Value, string attrColumn4Value)
        {
            return new NamedRow("LabeledTwoColumnsSplittedWithSpaceRow", attrLabelValue, attrKeyValue, attrColumn1Value, attrColumn2Value, attrColumn3Value, attrColumn4Value);
        }

        public static NamedRow ThreeColumnRow(string attrLabelValue, string attrKeyValue, string attrColumn1Value, string attrColumn2Value, string attrColumn3Value)
        {
            return new NamedRow("ThreeColumnRow", attrLabelValue, attrKeyValue, attrColumn1Value, attrColumn2Value, attrColumn3Value);
        }

        /// <summary>
        /// Same values as ThreeColumnRow with its own type string; the checklist and labeled
        /// three-column factories below follow the same pattern.
        /// </summary>
        public static NamedRow ThreeColumnNoGridRow(string attrLabelValue, string attrKeyValue, string attrColumn1Value, string attrColumn2Value, string attrColumn3Value)
        {
            return new NamedRow("ThreeColumnNoGridRow", attrLabelValue, attrKeyValue, attrColumn1Value, attrColumn2Value, attrColumn3Value);
        }

        public static NamedRow ThreeColumnChecklistRow(string attrLabelValue, string attrKeyValue, string attrColumn1Value, string attrColumn2Value, string attrColumn3Value)
        {
            return new NamedRow("ThreeColumnChecklistRow", attrLabelValue, attrKeyValue, attrColumn1Value, attrColumn2Value, attrColumn3Value);
        }

        public static NamedRow LabeledThreeColumnsRow(string attrLabelValue, string attrKeyValue, string attrColumn1Value, string attrColumn2Value, string attrColumn3Value)
        {
            return new NamedRow("LabeledThreeColumnsRow", attrLabelValue, attrKeyValue, attrColumn1Value, attrColumn2Value, attrColumn3Value);
        }

        public static NamedRow FourColumnRow(string attrLabelValue, string attrKeyValue, 
            string attrColumn1Value, string attrColumn2Value, string attrColumn3Value, string attrColumn4Value)
        {
            return new NamedRow("FourColumnRow", attrLabelValue, attrKeyValue, attrColumn1Value, attrColumn2Value, attrColumn3Value, attrColumn4Value);
        }
        
        /// <summary>
        /// The four-column factories share one argument list and differ only in their type strings.
        /// </summary>
        public static NamedRow FourColumnNoGridRow(string attrLabelValue, string attrKeyValue,
            string attrColumn1Value, string attrColumn2Value, string attrColumn3Value, string attrColumn4Value)
        {
            return new NamedRow("FourColumnNoGridRow", attrLabelValue, attrKeyValue, attrColumn1Value, attrColumn2Value, attrColumn3Value, attrColumn4Value);
        }

        public static NamedRow LabeledFourColumnsRow(string attrLabelValue, string attrKeyValue,
            string attrColumn1Value, string attrColumn2Value, string attrColumn3Value, string attrColumn4Value)
        {
            return new NamedRow("LabeledFourColumnsRow", attrLabelValue, attrKeyValue, attrColumn1Value, attrColumn2Value,
                attrColumn3Value, attrColumn4Value);
        }

        public static NamedRow LabeledFourColumnsWithSpaceRow(string attrLabelValue, string attrKeyValue, 
            string attrColumn1Value, string attrColumn2Value, string attrColumn3Value, string attrColumn4Value)
        {
            return new NamedRow("LabeledFourColumnsWithSpaceRow", attrLabelValue, attrKeyValue, attrColumn1Value, attrColumn2Value, attrColumn3Value, attrColumn4Value);
        }
        /// <summary>
        /// Passes all five column values to NamedRow.
        /// </summary>
        public static NamedRow LabeledFiveColumnsRow(string attrLabelValue, string attrKeyValue, 
            string attrColumn1Value, string attrColumn2Value, string attrColumn3Value, string attrColumn4Value, string attrColumn5Value)
        {
            return new NamedRow("LabeledFiveColumnsRow", attrLabelValue, attrKeyValue, attrColumn1Value, attrColumn2Value, attrColumn3Value, attrColumn4Value, attrColumn5Value);
        }

        /// <summary>
        /// Only column 1 goes through the constructor; the image value and its picture type are
        /// then attached with addMetaData under the keys Image1 and PictureType1, and the row is
        /// returned with them.
        /// </summary>
        public static NamedRow OnePictureRow(string attrLabelValue, string attrKeyValue, string attrColumn1Value, 
            string attrImage1Value, string attrPictureType1Value)
        {
            NamedRow namedRow = new NamedRow("OnePictureRow", attrLabelValue, attrKeyValue, attrColumn1Value);
            namedRow.addMetaData("Image1", attrImage1Value);
            namedRow.addMetaData("PictureType1", attrPictureType1Value);
            return namedRow;
        }
        
        /// <summary>
        /// Builds the row like OnePictureRow, then also stores the second column text as metadata
        /// under Column2, not as a constructor column, together with Image2 and PictureType2.
        /// </summary>
        public static NamedRow TwoPictureRow(string attrLabelValue, string attrKeyValue, string attrColumn1Value, 
            string attrImage1Value, string attrPictureType1Value, string attrColumn2Value, 
            string attrImage2Value, string attrPictureType2Value)
        {
            NamedRow namedRow = new NamedRow("TwoPictureRow", attrLabelValue, attrKeyValue, attrColumn1Value);
            namedRow.addMetaData("Image1", attrImage1Value);
            namedRow.addMetaData("PictureType1", attrPictureType1Value);
            namedRow.addMetaData("Column2", attrColumn2Value);
            namedRow.addMetaData("Image2", attrImage2Value);
            namedRow.addMetaData("PictureType2", attrPictureType2Value);
            return namedRow;
        }
    }
}
