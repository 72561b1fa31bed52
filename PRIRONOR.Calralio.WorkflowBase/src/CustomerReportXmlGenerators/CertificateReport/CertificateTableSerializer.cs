/*
 * Writes report tables into the certificate XML as one element per table and one self-closing
 * element per row, with cell values as numbered Column attributes. serialize asks
 * getSmartCheckTableInfo for the element names and column count and opens the table through the
 * inherited writeTableStartElement. It then writes each row after the first through
 * writeRowElement and closes the table. Only items whose runtime type is exactly Table, with one
 * to four columns, are written; anything else is logged and skipped.
 */
using System;
using System.IO;
using System.Security;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportFunctions.ReportHelper;
using PRIRONOR.Calralio.CustomerReportGenerators.SmartCheckXMLGenerator;
using PRIRONOR.Calralio.CustomerReportGenerators.StdSerializer;
using PRIRONOR.Calralio.WorkflowBase.Properties;

namespace PRIRONOR.Calralio.WorkflowBase.CustomerReportXmlGenerators.CertificateReport
{
	public abstract class CertificateTableSerializer : SmartCheckTableSerializer
	{
	    public override bool serialize(ICustomerReportItem customerReportItem, string Prefix, string Postfix, ref StreamWriter ioStream)
		{
            bool isTableSupported;
            int NoOfColumsInTable;
            string TableElementName;
            string RowElementName;
		   


		    // The out values decide whether the table is supported and which element names it
		    // gets.
		    getSmartCheckTableInfo(customerReportItem, out isTableSupported, out NoOfColumsInTable,
		        out TableElementName, out RowElementName);

            if (isTableSupported)
            {
                //1. table element
                string TablePrefix = Prefix;
                writeTableStartElement(customerReportItem, TablePrefix, TableElementName,
                                                NoOfColumsInTable,Postfix,ref ioStream);

                //3. write row elements
                string RowPrefix = TablePrefix + getTabulatorString();

                int NoOfRows = customerReportItem.getNoOfChildren();

                // Child 0 is not written as a row. For example, a table with four children
                // produces three row elements, from children 1 to 3.
                for (int RowIndex = 1; RowIndex < NoOfRows; RowIndex++)
                {
                    var row = customerReportItem.getChild(RowIndex);

                    writeRowElement(row, RowPrefix,
                        RowElementName, NoOfColumsInTable, Postfix, ref ioStream);
                }

                //4. writeEnd of Table
                writeTableEndElement(TablePrefix, TableElementName, Postfix, ref ioStream);
            }
            else
            {
                writeLog(eLogMsgType.ErrorMessage, "<!--",
                    "CustomerReportItem " + customerReportItem.getClassName()
                    + " is not supported by " +
                    this.GetType().Name, "-->");

                // Returning false tells the caller that nothing was written for this item.
                return false;
            }

            return true;

		}

		protected override void getSmartCheckTableInfo(ICustomerReportItem customerReportItem,
                                                                        out bool isTableSupported,
                                                                        out int NoOfColumns,
                                                                        out string TableElementName,
                                                                        out string RowElementName)
        {
            // The defaults mean unsupported, so any path that reaches no matching case makes
            // serialize return false.
            isTableSupported = false;
            NoOfColumns = -1;
            TableElementName = "";
            RowElementName = "";

            var casted = customerReportItem as Table;
            if (casted != null)
            {
                NoOfColumns = TableBuilder.getNoOfColumns(casted);

                // Comparing the runtime type name excludes subclasses of Table; they are reported
                // as unsupported and no warning is logged for them.
                if (casted.GetType().Name.Equals("Table"))
                {
                    switch (NoOfColumns)
                    {
                        case 1:
                            TableElementName = "OneColumnTable";
                            RowElementName = "OneColumnRow";
                            isTableSupported = true;
                            break;
                        case 2:
                            TableElementName = "TwoColumnTable";
                            RowElementName = "TwoColumnRow";
                            // A two-column table whose parent is titled Summary switches to the
                            // labeled layout, giving LabeledTwoColumnsWithSpaceTable and
                            // LabeledTwoColumnsWithSpaceRow.
                            if (customerReportItem.getParent().getTitle() == WorkflowBaseText.Summary)
                            {
                                TableElementName = "LabeledTwoColumnsWithSpaceTable";
                                RowElementName = "LabeledTwoColumnsWithSpaceRow";
                            }
                            isTableSupported = true;
                            break;
                        case 3:
                            TableElementName = "ThreeColumnTable";
                            RowElementName = "ThreeColumnRow";
                            isTableSupported = true;
                            break;
                        case 4:
                            TableElementName = "FourColumnTable";
                            RowElementName = "FourColumnRow";
                            isTableSupported = true;
                            break;
                        default:
                            // Zero, negative or more than four columns all land here.
                            isTableSupported = false;
                            writeLog(eLogMsgType.WarningMessage, "<!-- ",
                                "CustomerReportItem " + casted.getClassName()
                                + " with " + NoOfColumns + " columns is not supported", "-->");
                            break;
                    }
                }
            }
            else
            {
                writeLog(eLogMsgType.WarningMessage, "<!-- ",
                            "CustomerReportItem " + customerReportItem.getClassName()
                            + " is not a Table", "-->");
            }
        }

        protected override string getAttributeStringForColumnLabelForTableElement(int ColumnIndex,
                                                                                    ICustomerReportItem inColumnHeaderRowCell, int NoOfColumsInTable)
        {
            // A missing header cell yields no label attribute, only an error log entry.
            if (inColumnHeaderRowCell != null)
            {
                string ColumnLabel = SecurityElement.Escape(inColumnHeaderRowCell.getTitleAndValueAsOneString(" "));
                // Column numbers in the XML start at 1. For ColumnIndex 0 and header text A & B
                // the result is ' Column1Label="A &amp; B"'.
                int Index = ColumnIndex + 1;

                // The label text goes into the attribute with XML special characters escaped.
                return (" Column" + Index + "Label=\"" + ColumnLabel + "\"");
            }

            writeLog(eLogMsgType.ErrorMessage, "<!-- ",
                                        "No ColumnLable for Column " + ColumnIndex + "exists!", "-->");

            return "";
        }

        protected override void writeRowElement(ICustomerReportItem RowCandidate, string RowPrefix,
                                                string RowElementName, int NoOfColums, string Postfix,
                                                ref StreamWriter ioStream)
        {

            
            // Children that are not rows are logged as a debug message and left out of the table.
            if (RowCandidate is Row)
            {
                var AttributeString = getLabelAttributStringForRowElement(RowCandidate) 
                                         + getKeyAttributStringForRowElement(RowCandidate);

                int NoOfChildren = RowCandidate.getNoOfChildren();
                // The loop runs over the table's column count, not the row's cell count. A row
                // with two cells in a three-column table gets Column1 and Column2, and the missing
                // third cell only logs an error.
                for (int ColumnIndex = 0; ColumnIndex < NoOfColums; ColumnIndex++)
                {
                    ICustomerReportItem Cell = null;

                    if (ColumnIndex < NoOfChildren)
                    {
                        Cell = RowCandidate.getChild(ColumnIndex);
                    }

                    AttributeString += getCellAttributStringForRowElement(ColumnIndex, Cell);
                }

                ioStream.WriteLine(RowPrefix + "<" + RowElementName + AttributeString + " />");
            }
            else
            {
                writeLog(eLogMsgType.DebugMessage, "<!-- ",
                           "Exclude " +
                           RowCandidate.GetType().Name + " from the table", "-->");
            }
        }

		
		protected override string getLabelAttributStringForRowElement(ICustomerReportItem inRow)
		{
		    if (inRow != null)
		    {
		        if (inRow is Row)
		        {
		            var Text = inRow.getTitle();

		            return (" Label=\"" + Text + "\"");
		        }


		        // A non-null item that is not a Row logs a warning and then throws.
		        var ex = new Exception("SmartCheckTableSerializer::getLabelAttributStringForRowElement does only "
                                                + "accept rows as parameter");
                writeLog(eLogMsgType.WarningMessage, "<!-- ",
                                                "SmartCheckTableSerializer::getLabelAttributStringForRowElement does only "
                                                + "accept rows as parameter", "-->");
                
		        throw ex;
		    }
            
            writeLog(eLogMsgType.ErrorMessage, "<!-- ",
                                        "Can't create AttributeString for a RowElemet, "
                                        + "if CustomerReportItem doesn't exist", "-->");

            return "";
        }

		protected override string getCellAttributStringForRowElement(int ColumnIndex, ICustomerReportItem inCell)
		{
			if (inCell != null)
			{
				var ColumnValue = inCell.getValue();
			    int Index = ColumnIndex + 1;

				// For example, ColumnIndex 2 with value 5 gives ' Column3="5"'.
				return (" Column" + Index + "=\"" + ColumnValue + "\"");
			}
			
			writeLog(eLogMsgType.ErrorMessage, "<!-- ",
										"No ColumnLabel for Column " + ColumnIndex + "exists!", "-->");

			return "";
		}

	    protected override string getKeyAttributStringForTableElement(ICustomerReportItem inTable)
	    {
	        // Table and row keys both use the item id unchanged.
	        return (" Key=\"" + inTable.getItemId() + "\"");
	    }

	    protected override string getKeyAttributStringForRowElement(ICustomerReportItem inRow)
	    {
	        return (" Key=\"" + inRow.getItemId() + "\"");
	    }

        protected override string getLabelAttributStringForTableElement(ICustomerReportItem inTable)
        {
            if (inTable != null)
            {
                var Title = inTable.getParent().getTitle();
                // Tables under a Procedure, Summary, ReferenceWeights or RemarksTitle parent use
                // their own title and value, joined by a space and escaped, as the label; all
                // other tables use the inherited label.
                if (Title == WorkflowBaseText.Procedure ||
                    Title == WorkflowBaseText.Summary ||
                    Title == WorkflowBaseText.ReferenceWeights ||
                    Title == WorkflowBaseText.RemarksTitle)
                {
                    var Text = SecurityElement.Escape(inTable.getTitleAndValueAsOneString(" "));

                    return (" Label=\"" + Text + "\"");
                }

                return base.getLabelAttributStringForTableElement(inTable);
            }

            writeLog(eLogMsgType.ErrorMessage, "<!-- ",
                "Can't create AttributeString for a TableElemet, "
                + "if CustomerReportItem doesn't exist", "-->");

            return "";
		}

	}
}
