/*
 * Builds the checklist activity's customer report section once its record is created. The
 * constructor accepts only the WaitForRun and WaitForRerun states and stores the list id, titles
 * and report handler, and a non-null handler turns on report output. When CreateRecord runs, the
 * base record is created first. CreateCustomerReportEntry then puts a checklist table and a
 * remarks table into one section and passes it to the handler's AddDataToFile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.DSM;
using PRIRONOR.Calralio.Properties;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportFunctions.ReportHelper;
using PRIRONOR.Calralio.WorkflowBase.CustomerReportXmlGenerators.CertificateReport;
using Text = PRIRONOR.Calralio.Properties.Text;

namespace PRIRONOR.Calralio.WorkflowBase.Checklist
{
    public abstract class WorkflowChecklistBaseActivity : ChecklistActivity, IReportActivity
    {
        /// <summary>
        /// Set only by SetCustomerReportFileHandler: true exactly when a handler was given, and
        /// CreateRecord checks it before writing any report data.
        /// </summary>
        protected bool _needsCustomerReportEntry;

        protected ICustomerReportFileHandler CustomerReportFileHandler { get; private set; }

        protected virtual string ListId { get; }
        protected virtual string MainTitle { get; }
        private readonly string _listTitle1;
        private readonly string _listTitle2;

        public WorkflowChecklistBaseActivity(ChecklistActivityState initialState, IRecordService recordService,
            ICustomerReportFileHandler customerReportFileHandler = null, string listId = "",
            string mainTitle = "", string listTitle1 = "", string listTitle2 = "")
            : base(initialState, recordService)
        {
            // Null is rejected here, after the base constructor has already received the argument.
            if (recordService == null)
            {
                throw new ArgumentNullException("recordService");
            }

            // Any other initial state throws InvalidOperationException, so this activity can only
            // start out waiting for a run or a rerun.
            switch (initialState)
            {
                case ChecklistActivityState.WaitForRun:
                case ChecklistActivityState.WaitForRerun:
                    _listTitle1 = listTitle1;
                    _listTitle2 = listTitle2;
                    ListId = listId;
                    MainTitle = mainTitle;
                    SetCustomerReportFileHandler(customerReportFileHandler);                    
                    break;
                default:
                    throw new InvalidOperationException();
            }
        }

        protected override void CreateRecord()
        {
            base.CreateRecord();
            if (_needsCustomerReportEntry)
            {
                // Report errors are caught and discarded, so the record created above stands even
                // when the report entry fails. Examples are a null Remark or a checklist item with
                // options but none checked.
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
            return new Section(ListId, MainTitle, Result.ToString());
        }

        protected virtual void CreateCustomerReportEntry()
        {
            var section = CreateReportSection();
            foreach (var checklistTablesForCustomerReportItem in GetChecklistTablesForCustomerReportItems())
            {
                // A foreach iteration variable cannot be passed by ref, so each item is copied to
                // a local before addChild.
                var tempRef = checklistTablesForCustomerReportItem; 
                section.addChild(ref tempRef);
            }

            // Text.Na is used when Remark is empty; otherwise the remark text goes through
            // ConvertToSafeHtmlString before it is placed in the row.
            var remarks = Text.Na;
            if (Remark.Length > 0)
            {
                remarks = CertificateTableHelper.ConvertToSafeHtmlString(Remark);
            }
            var remarkTable = TableBuilder.createTable("Remarks", Text.RemarksTitle, Text.TextValue);
            // The row passes two empty strings ahead of the remark, which is its only value.
            TableBuilder.addDataRowToTable((Table)remarkTable, "", "", remarks);
            section.addChild(ref remarkTable);

            CustomerReportFileHandler.AddDataToFile(section);
        }

        protected virtual IEnumerable<ICustomerReportItem> GetChecklistTablesForCustomerReportItems()
        {
            var customerReportItems = new List<ICustomerReportItem>();
            // The header titles are given in the order Text.CheckList, _listTitle2, _listTitle1,
            // so the second list title comes before the first.
            var table = TableBuilder.createTable(ListId, Text.CheckList, _listTitle2, _listTitle1);
            foreach (var checklistItem in Checklist)
            {
                // Items without options add no row. For the others, First throws
                // InvalidOperationException when no option is checked. For example, an item with
                // options A and B, neither checked, aborts the whole entry and ends in
                // CreateRecord's catch.
                if (checklistItem.Options.Any())
                {
                    TableBuilder.addDataRowToTable((Table)table, "", "", checklistItem.Text,
                                                   checklistItem.Options.First(
                                                       option => option.IsChecked).Name);
                }
            }
            customerReportItems.Add(table);

            return customerReportItems;
        }

        public sealed override void SetCustomerReportFileHandler(ICustomerReportFileHandler customerReportFileHandler)
        {
            // A null handler turns the report entry off, so CreateRecord never reaches
            // CustomerReportFileHandler.
            _needsCustomerReportEntry = customerReportFileHandler != null;
            CustomerReportFileHandler = customerReportFileHandler;
        }
    }
}
