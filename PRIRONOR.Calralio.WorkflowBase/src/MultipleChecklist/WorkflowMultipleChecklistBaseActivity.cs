/*
 * Adds customer-report output to the multiple-checklist activity: when a report file handler is
 * set, creating the record also writes a report section to that handler. The section holds one
 * table per checklist, with one row per item that has options, followed by a remarks table. The
 * handler's presence alone decides whether the entry is written, and any exception while building
 * it is caught so that it doesn't leave CreateRecord.
 */
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Activity.MultipleChecklist;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportFunctions.ReportHelper;
using PRIRONOR.Calralio.Properties;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.WorkflowBase.CustomerReportXmlGenerators.CertificateReport;
using System;
using System.Collections.Generic;
using System.Linq;
using TableBuilder = PRIRONOR.Calralio.CustomerReportFunctions.ReportHelper.TableBuilder;
using Text = PRIRONOR.Calralio.Properties.Text;

namespace PRIRONOR.Calralio.WorkflowBase.MultipleChecklist
{
    public abstract class WorkflowMultipleChecklistBaseActivity : MultipleChecklistBaseActivity, IReportActivity
    {
        /// <summary>
        /// Set only by SetCustomerReportFileHandler; true exactly when a non-null handler was
        /// given.
        /// </summary>
        protected bool _needsCustomerReportEntry;
        protected abstract string SectionId { get; }
        protected abstract string SectionTitle { get; }
        protected ICustomerReportFileHandler CustomerReportFileHandler { get; private set; }

        public WorkflowMultipleChecklistBaseActivity(IMultipleBaseChecklist checklistItems, IRecordService recordService, ICustomerReportFileHandler customerReportFileHandler = null)
                : base(checklistItems, recordService)
        {
            // Goes through the sealed setter so the flag and the handler are always set together.
            SetCustomerReportFileHandler(customerReportFileHandler);
        }

        protected override void CreateRecord()
        {
            // The base record is created first; the report entry is written only after it.
            base.CreateRecord();

            if (_needsCustomerReportEntry)
            {
                try
                {
                    CreateCustomerReportEntry();
                }
                catch (Exception)
                {
                }
            }
        }

        protected virtual Section CreateReportSection()
        {
            return new Section(SectionId, SectionTitle, Result.ToString());
        }

        protected virtual void CreateCustomerReportEntry()
        {
            Section section = CreateReportSection();

            foreach (ICustomerReportItem checklistTable in GetChecklistTablesForCustomerReportItems())
            {
                // Copied to a local because addChild takes a ref argument and a foreach variable
                // can't be passed by ref.
                ICustomerReportItem table = checklistTable;
                section.addChild(ref table);
            }
            
            // An empty Remark keeps Text.Na; a non-empty one is converted with
            // ConvertToSafeHtmlString before use.
            string remarkValue = Text.Na;

            if(Remark.Length > 0)
            {
                remarkValue = CertificateTableHelper.ConvertToSafeHtmlString(Remark);
            }

            ICustomerReportItem table1 = TableBuilder.createTable("Remarks", Text.RemarksTitle, Text.TextValue);
            // One row: two empty leading cells, then the remark value.
            TableBuilder.addDataRowToTable((Table)table1, "", "", remarkValue);
            section.addChild(ref table1);

            // Within CreateRecord this runs only when the handler is non-null.
            CustomerReportFileHandler.AddDataToFile<Section>(section);
        }

        protected virtual IEnumerable<ICustomerReportItem> GetChecklistTablesForCustomerReportItems()
        {
            List<ICustomerReportItem> tables = new List<ICustomerReportItem>();

            foreach (ISingleBaseChecklist checklist in ChecklistList)
            {
                ICustomerReportItem table = TableBuilder.createTable(checklist.TableIdForReport, checklist.Title, checklist.Column1TitleForReport, checklist.Column2TitleForReport);

                foreach (IChecklistItem checklistItem in checklist.Checklist)
                {
                    // Items without options get no row; if none of an item's options is checked,
                    // First throws, and CreateRecord's catch abandons the whole entry.
                    if (checklistItem.Options.Any())
                    {
                        TableBuilder.addDataRowToTable((Table)table, "", "", checklistItem.Text, checklistItem.Options.First(option => option.IsChecked).Name);
                    }
                }

                // A checklist's table is added even when none of its items produced a row.
                tables.Add(table);
            }

            return tables;
        }

        public override sealed void SetCustomerReportFileHandler(ICustomerReportFileHandler customerReportFileHandler)
        {
            // Sealed, so subclasses can't change how the flag follows the handler.
            _needsCustomerReportEntry = customerReportFileHandler != null;
            CustomerReportFileHandler = customerReportFileHandler;
        }
    }
}
