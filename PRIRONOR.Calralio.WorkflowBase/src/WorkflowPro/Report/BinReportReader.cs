/*
 * Static helpers that walk the children of an ICustomerReportItem parent and pick out BinSection
 * children by position, section type, workflow state or item id. Every successful search writes
 * the child's index into the returned section's ReadingChildIndex, and the "Next" searches start
 * one past that index on the section passed back in, so a caller moves through the parent like a
 * cursor. The "Last" searches call the matching "Next" search again and again until it returns
 * null. The string constants are attribute keys that BinSectionConverter reads from a section to
 * build named tables and rows.
 */
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using System;

namespace PRIRONOR.Calralio.WorkflowBase.WorkflowPro.Report
{
    public class BinReportReader
    {
        /// <summary>
        /// A section is converted to a table only when the value under BinSectionConverterKey
        /// equals BinSectionConverterValue_NamedTable.
        /// </summary>
        public const string BinSectionConverterKey = "BinSectionConverter";
        public const string BinSectionConverterValue_NamedTable = "NamedTable";

        public const string TableLabelAttrKey = "TableLabel";
        public const string TableKeyAttrKey = "TableKey";

        /// <summary>
        /// There are five column slots. The converter reads each label with an empty-string
        /// default, so an unset slot passes "" to the table creator.
        /// </summary>
        public const string TableColumnLabelAttrKey_1 = "TableColumnLabel_1";
        public const string TableColumnLabelAttrKey_2 = "TableColumnLabel_2";
        public const string TableColumnLabelAttrKey_3 = "TableColumnLabel_3";
        public const string TableColumnLabelAttrKey_4 = "TableColumnLabel_4";
        public const string TableColumnLabelAttrKey_5 = "TableColumnLabel_5";
        
        public const string RowLabelAttrKey = "RowLabel";
        public const string RowKeyAttrKey = "RowKey";
        /// <summary>
        /// The value stored under each mapping key is used as a key prefix. The converter appends
        /// "_" and the row number and reads that key to get the cell for that row and column.
        /// </summary>
        public const string TableColumnMappingKey_1 = "TableColumnMappingKey_1";
        public const string TableColumnMappingKey_2 = "TableColumnMappingKey_2";
        public const string TableColumnMappingKey_3 = "TableColumnMappingKey_3";
        public const string TableColumnMappingKey_4 = "TableColumnMappingKey_4";
        public const string TableColumnMappingKey_5 = "TableColumnMappingKey_5";

        /// <summary>
        /// Read as an int. Rows 1 through this count are converted, and a count of zero or less
        /// means the table has no rows.
        /// </summary>
        public const string TableNoOfRowsKey = "NoOfRows";

        public const string BinSectionHasRemarkKey = "HasRemark";
        public const string BinSectionRemarkKey = "Remark";

        public const string NoOfAdditionalActivityDataKey = "AdditionalActivityData";

        /// <summary>
        /// Scans children in order and returns the first one that is a BinSection. Returns null
        /// when parentItem is null or no child is a BinSection. The stored ReadingChildIndex lets a
        /// following GetNextBinSelection call continue right after this section.
        /// </summary>
        public static BinSection GetFirstBinSelection(ICustomerReportItem parentItem)
        {
            if (parentItem == null)
            {
                return null;
            }

            for (int index = 0; index < parentItem.getNoOfChildren(); index++)
            {
                BinSection item = parentItem.getChild(index) as BinSection;
                if (item != null)
                {
                    item.ReadingChildIndex = index;
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// Always scans from child 0. A section is returned only if its SectionType is
        /// WorkflowBasePro and its State equals state, so it finds the first section for that
        /// state.
        /// </summary>
        public static BinSection GetWorkflowStateBinSelection(BinSectionState state, ICustomerReportItem parentItem)
        {
            if (parentItem == null)
            {
                return null;
            }
            for (int index = 0; index < parentItem.getNoOfChildren(); index++)
            {
                BinSection item = parentItem.getChild(index) as BinSection;
                if ((item != null) && (item.SectionType == BinSectionType.WorkflowBasePro) && (item.State == state))
                {
                    item.ReadingChildIndex = index;
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Starts at child 0 when actBinSection is null or its ReadingChildIndex is negative, and
        /// otherwise one past that index. Example: actBinSection last found at index 4, so the scan
        /// starts at index 5.
        /// </summary>
        public static BinSection GetNextBinSelection(BinSection actBinSection, ICustomerReportItem parentItem)
        {
            if (parentItem == null)
            {
                return null;
            }

            int index = 0;

            // ReadingChildIndex holds the position in the parent where the section was last found,
            // so actBinSection should come from a search on this same parentItem.
            if ((actBinSection != null) && (actBinSection.ReadingChildIndex >= 0))
            {
                index = actBinSection.ReadingChildIndex + 1;
            }

            for (; index < parentItem.getNoOfChildren(); index++)
            {
                BinSection item = parentItem.getChild(index) as BinSection;
                if (item != null)
                {
                    item.ReadingChildIndex = index;
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// Same cursor scan as GetNextBinSelection, but only sections whose SectionType equals type
        /// are returned.
        /// </summary>
        public static BinSection GetNextBinSelectionWithType(BinSectionType type, BinSection actBinSection, ICustomerReportItem parentItem)
        {
            if (parentItem == null)
            {
                return null;
            }

            int index = 0;

            if ((actBinSection != null) && (actBinSection.ReadingChildIndex >= 0))
            {
                index = actBinSection.ReadingChildIndex + 1;
            }

            for (; index < parentItem.getNoOfChildren(); index++)
            {
                BinSection item = parentItem.getChild(index) as BinSection;
                if ((item != null) && (item.SectionType == type))
                {
                    item.ReadingChildIndex = index;
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// Feeds each hit back in as the new start until GetNextBinSelectionWithID returns null, so
        /// the last matching child wins. Returns null when nothing after actBinSection matches, or
        /// nothing from index 0 when actBinSection is null.
        /// </summary>
        public static BinSection GetLastBinSelectionWithID(string Id, ICustomerReportItem parentItem, BinSection actBinSection = null)
        {
            BinSection Tmp = BinReportReader.GetNextBinSelectionWithID(Id, parentItem, actBinSection);
            BinSection Out = null;
            while (Tmp != null)
            {
                Out = Tmp;
                Tmp = BinReportReader.GetNextBinSelectionWithID(Id, parentItem, Out);
            }

            return Out;
        }

        /// <summary>
        /// Same loop as GetLastBinSelectionWithID, but it matches ids by prefix.
        /// </summary>
        public static BinSection GetLastBinSelectionWithIDStartsWith(string Id, ICustomerReportItem parentItem, BinSection actBinSection = null)
        {
            BinSection Tmp = BinReportReader.GetNextBinSelectionWithIDStartsWith(Id, parentItem, actBinSection);
            BinSection Out = null;
            while (Tmp != null)
            {
                Out = Tmp;
                Tmp = BinReportReader.GetNextBinSelectionWithIDStartsWith(Id, parentItem, Out);
            }

            return Out;
        }

        /// <summary>
        /// The string == comparison is exact and case-sensitive.
        /// </summary>
        public static BinSection GetNextBinSelectionWithID(string Id, ICustomerReportItem parentItem, BinSection actBinSection = null)
        {
            if (parentItem == null)
            {
                return null;
            }

            int index = 0;
            if ((actBinSection != null) && (actBinSection.ReadingChildIndex >= 0))
            {
                index = actBinSection.ReadingChildIndex + 1;
            }
            for (; index < parentItem.getNoOfChildren(); index++)
            {
                BinSection item = parentItem.getChild(index) as BinSection;
                if ((item != null) && (item.getItemId() == Id))
                {
                    item.ReadingChildIndex = index;
                    return item;
                }
            }

            return null;
        }

        public static BinSection GetNextBinSelectionWithIDStartsWith(string IdStartString, ICustomerReportItem parentItem, BinSection actBinSection = null)
        {
            if (parentItem == null)
            {
                return null;
            }

            int index = 0;
            if ((actBinSection != null) && (actBinSection.ReadingChildIndex >= 0))
            {
                index = actBinSection.ReadingChildIndex + 1;
            }
            for (; index < parentItem.getNoOfChildren(); index++)
            {
                BinSection item = parentItem.getChild(index) as BinSection;
                // string.StartsWith(string) compares using the current culture.
                if ((item != null) && item.getItemId().StartsWith(IdStartString))
                {
                    item.ReadingChildIndex = index;
                    return item;
                }
            }

            return null;
        }

        public static BinSection GetNextBinSelectionWithIDContains(string IdContainsString, ICustomerReportItem parentItem, BinSection actBinSection = null)
        {
            if (parentItem == null)
            {
                return null;
            }

            int index = 0;
            if ((actBinSection != null) && (actBinSection.ReadingChildIndex >= 0))
            {
                index = actBinSection.ReadingChildIndex + 1;
            }
            for (; index < parentItem.getNoOfChildren(); index++)
            {
                BinSection item = parentItem.getChild(index) as BinSection;
                // string.Contains(string) is an ordinal, case-sensitive check.
                if ((item != null) && item.getItemId().Contains(IdContainsString))
                {
                    item.ReadingChildIndex = index;
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// Counts the children strictly between the two sections. Example: start at 2 and end at 5
        /// gives (5-1)-2 = 2, for indices 3 and 4. Adjacent sections give 0. Returns -1 if either
        /// section is null, if start has a negative index, or if end is not after start.
        /// </summary>
        public static int GetNoOfItemsBetweenTwoBinSelection(BinSection StartBinSection, BinSection EndBinSection)
        {
            if ((StartBinSection == null) || (EndBinSection == null) || (StartBinSection.ReadingChildIndex < 0) || ((EndBinSection.ReadingChildIndex <= StartBinSection.ReadingChildIndex)))
            {
                return -1;
            }

            return ((EndBinSection.ReadingChildIndex - 1) - (StartBinSection.ReadingChildIndex));
        }

        /// <summary>
        /// Returns the child Offset places after StartBinSection. Example: start at index 2 with
        /// Offset 1 returns child 3, but only if the parent has more than 3 children. Offset 0
        /// returns the start section itself.
        /// </summary>
        public static ICustomerReportItem GetICustomerReportItemAfterBinSection(BinSection StartBinSection, int Offset, ICustomerReportItem parentItem)
        {
            if ((StartBinSection == null) || (parentItem == null) || (StartBinSection.ReadingChildIndex < 0) || (parentItem.getNoOfChildren() <= (StartBinSection.ReadingChildIndex + Offset)))
            {
                return null;
            }

            return parentItem.getChild(StartBinSection.ReadingChildIndex + Offset);
        }

        /// <summary>
        /// Chapter sections are those with SectionType ChapterBasePro. Passing the current chapter
        /// returns the next one, and passing null returns the first.
        /// </summary>
        public static BinSection GetNextChapterBinSelection(BinSection actBinSection, ICustomerReportItem parentItem)
        {
            return GetNextBinSelectionWithType(BinSectionType.ChapterBasePro, actBinSection, parentItem);
        }
    }
}
