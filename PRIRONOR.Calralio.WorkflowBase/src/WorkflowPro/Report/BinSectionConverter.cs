/*
 * Turns a BinSection's stored attributes into named table and named row report items by reading
 * keys defined in BinReportReader. A section qualifies only when its converter attribute equals
 * the NamedTable marker. The table builder and the row builder are each usable alone.
 * ConverterBinSectionToNamedTableWithRow builds the table first, then creates rows 1 through the
 * stored row count and attaches each one as a child of the table.
 */
using System;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;

namespace PRIRONOR.Calralio.WorkflowBase.WorkflowPro.Report
{
    public class BinSectionConverter
    {
        /// <summary>
        /// Returns null for a null section, for an Undefined table type, or when the section is not
        /// marked for NamedTable conversion. Otherwise it passes the label, key and five column
        /// labels to NamedTableCreator.
        /// </summary>
        public static ICustomerReportItem ConverterBinSectionToNamedTable(BinSection binSection, NamedTableType tableType)
        {
            if( binSection == null || tableType == NamedTableType.Undefined)
            {
                return null;
            }

            string valueString;
            EValueType valueType;
            // Both the lookup and the value must match. A missing converter key or any other value
            // makes the method return null.
            if (binSection.GetValue(BinReportReader.BinSectionConverterKey, out valueString, out valueType) && BinReportReader.BinSectionConverterValue_NamedTable.Equals(valueString))
            {
                // Missing attributes default to "", so a section that holds only the converter
                // marker still produces a table, with empty labels.
                string TableLabelAttr = binSection.GetValueAsString(BinReportReader.TableLabelAttrKey, "");
                string TableKeyAttr = binSection.GetValueAsString(BinReportReader.TableKeyAttrKey, "");

                string TableColumnLabel_1 = binSection.GetValueAsString(BinReportReader.TableColumnLabelAttrKey_1, "");
                string TableColumnLabel_2 = binSection.GetValueAsString(BinReportReader.TableColumnLabelAttrKey_2, "");
                string TableColumnLabel_3 = binSection.GetValueAsString(BinReportReader.TableColumnLabelAttrKey_3, "");
                string TableColumnLabel_4 = binSection.GetValueAsString(BinReportReader.TableColumnLabelAttrKey_4, "");
                string TableColumnLabel_5 = binSection.GetValueAsString(BinReportReader.TableColumnLabelAttrKey_5, "");

                return NamedTableCreator.NamedTable(tableType, TableLabelAttr, TableKeyAttr, TableColumnLabel_1, TableColumnLabel_2, TableColumnLabel_3, TableColumnLabel_4, TableColumnLabel_5);
            }
            else
            {
                return null;
            }

        }

        /// <summary>
        /// Builds one row from row-suffixed attributes. It returns null unless the section is
        /// marked NamedTable, the row count is positive, and RowNo does not exceed that count.
        /// </summary>
        public static ICustomerReportItem ConverterBinSectionToNamedRow(BinSection binSection, NamedRowType RowType, int RowNo)
        {
            if (binSection == null)
            {
                return null;
            }
            else if(RowType== NamedRowType.Undefined)
            {
                return null;
            }

            // Example: RowNo 3 gives "_3", so the row label is read from "RowLabel_3" and the key
            // from "RowKey_3".
            string RowNoStr = "_" + RowNo;

            string BinSectionConverterValueAttr = binSection.GetValueAsString(BinReportReader.BinSectionConverterKey, "");

            if ((BinSectionConverterValueAttr != null) && BinSectionConverterValueAttr.Equals(BinReportReader.BinSectionConverterValue_NamedTable))
            {
                int NofRowsPerTable = binSection.GetValueAsInt(BinReportReader.TableNoOfRowsKey, "");
                if((0 < NofRowsPerTable) && (RowNo <= NofRowsPerTable))
                { 
                    string RowLabelAttr = binSection.GetValueAsString(BinReportReader.RowLabelAttrKey + RowNoStr, "");
                    string RowKeyAttr = binSection.GetValueAsString(BinReportReader.RowKeyAttrKey + RowNoStr, "");

                    // Two-level lookup. If TableColumnMappingKey_1 holds "Weight", the cell comes
                    // from attribute "Weight_3" for row 3. If the mapping key is unset, the key
                    // read is just "_3".
                    string ColumnMapping_1 = binSection.GetValueAsString(binSection.GetValueAsString(BinReportReader.TableColumnMappingKey_1, "") + RowNoStr, "");
                    string ColumnMapping_2 = binSection.GetValueAsString(binSection.GetValueAsString(BinReportReader.TableColumnMappingKey_2, "") + RowNoStr, "");
                    string ColumnMapping_3 = binSection.GetValueAsString(binSection.GetValueAsString(BinReportReader.TableColumnMappingKey_3, "") + RowNoStr, "");
                    string ColumnMapping_4 = binSection.GetValueAsString(binSection.GetValueAsString(BinReportReader.TableColumnMappingKey_4, "") + RowNoStr, "");
                    string ColumnMapping_5 = binSection.GetValueAsString(binSection.GetValueAsString(BinReportReader.TableColumnMappingKey_5, "") + RowNoStr, "");

                    return NamedRowCreator.NamedRow(RowType, RowLabelAttr, RowKeyAttr, ColumnMapping_1, ColumnMapping_2, ColumnMapping_3, ColumnMapping_4, ColumnMapping_5);
                }
            }

            return null;
        }

        /// <summary>
        /// Returns null whenever ConverterBinSectionToNamedTable does. That also means binSection
        /// is non-null past that check.
        /// </summary>
        public static ICustomerReportItem ConverterBinSectionToNamedTableWithRow(BinSection binSection, NamedTableType tableType)
        {
            ICustomerReportItem NamedTable = ConverterBinSectionToNamedTable(binSection, tableType);
            if (NamedTable == null)
            {
                return null;
            }
            int NofRowsPerTable = binSection.GetValueAsInt(BinReportReader.TableNoOfRowsKey, "");
            // A row count of zero or less, including a missing value, returns the table without
            // rows.
            if (0 >= NofRowsPerTable)
            {
                return NamedTable;
            }

            // The row type comes from the table type. If it is Undefined, the table is returned
            // without rows.
            NamedRowType RowType = NamedTableCreator.GetNamedRowType(tableType);
            if (RowType != NamedRowType.Undefined)
            {
                // Rows run from 1 to the stored count and are added in order. Any row for which
                // the converter returns null is skipped, so the table can end up with fewer
                // children than the count.
                for (int RowNo = 1; RowNo <= NofRowsPerTable; RowNo++)
                {
                    ICustomerReportItem NamedRow = BinSectionConverter.ConverterBinSectionToNamedRow(binSection, RowType, RowNo);
                    if (NamedRow != null)
                    {
                        NamedTable.addChild(ref NamedRow);
                    }
                }
            }

            return NamedTable;
        }

    }
}
