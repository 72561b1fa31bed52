using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportFunctions.ReportHelper;
using PRIRONOR.Calralio.Record;
using Text = PRIRONOR.Calralio.Balance.Properties.Text;
using Title = PRIRONOR.Calralio.Record.Title;
using PRIRONOR.Calralio.Style.Converter;
using PRIRONOR.Calralio.WorkflowBase.Checklist;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Checklist
{
    /// <summary>
    ///     Provides base functionality for every DrabeBex checklist activity.
    /// </summary>
    public abstract class DrabeBexChecklistBaseActivity : WorkflowChecklistBaseActivity
    {
        #region Fields

        /// <summary>
        /// Kept alongside the base class copy so that CreateRecord can build the record through the
        /// same service.
        /// </summary>
        private readonly IRecordService _recordService;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the DrabeBexChecklistBaseActivity class.
        /// </summary>
        /// <param name="initialState">Initial state of the activity.</param>
        /// <param name="recordService">Needed for saving records.</param>
        /// <exception cref="ArgumentNullException"><paramref name="recordService"/> is <c>null</c>.</exception>
        public DrabeBexChecklistBaseActivity(ChecklistActivityState initialState, IRecordService recordService)
            : base(initialState, recordService, null, string.Empty, string.Empty, string.Empty, string.Empty)
        {
            // The check runs after the base constructor has already received recordService, so a
            // null still reaches the base before this throws.
            if(recordService == null)
            {
                throw new ArgumentNullException(nameof(recordService));
            }

            _recordService = recordService;
        }

        #endregion

        /// <summary>
        /// A fresh pass / fail / N/A option set (N/A checked) for one checklist item whose result
        /// an automatic test or adjustment sets.
        /// </summary>
        protected static IChecklistItemOption[] CreatePassFailNaOptions()
        {
            return new IChecklistItemOption[]
            {
                new ChecklistItemOption { Name = Text.ChecklistResultPass, RelatedResult = ExecutorResult.Passed },
                new ChecklistItemOption { Name = Text.ChecklistResultFail, RelatedResult = ExecutorResult.Failed },
                new ChecklistItemOption { Name = Text.NA, RelatedResult = ExecutorResult.Skipped, IsChecked = true }
            };
        }

        /// <summary>
        /// Record order is title, checklist table, remarks; the record is started and finished
        /// around exactly one appended part.
        /// </summary>
        protected override void CreateRecord()
        {
            _recordService.StartRecord(GetType().FullName);
            var formattedResult = new FormattedResult();
            formattedResult.AppendTitle(new Title { Key = "Base:Results" });
            AppendChecklistTable(formattedResult);
            AppendRemarks(formattedResult);
            _recordService.AppendPart(formattedResult);
            _recordService.FinishRecord(null);
        }

        protected override void CreateCustomerReportEntry()
        {
            // Subclasses opt into report entries through this flag; when it is unset nothing is
            // written to the report file.
            if(!_needsCustomerReportEntry)
            {
                return;
            }

            // Only final Passed, Failed or NotApplicable results are reported; NeedsAttention,
            // None or any other result leaves the report untouched.
            if(Result != ExecutorResult.Passed && Result != ExecutorResult.Failed && Result != ExecutorResult.NotApplicable)
            {
                return;
            }

            try
            {
                // Placeholder section, written as is when no DrabeBexActivity display name matches
                // NameOnReport.
                var sectionForReport = new Section(string.Empty, string.Empty, string.Empty);


                //When adding new parts to the section, then it is necessary to add it in the list
                //to replace the element with the Name and not with NameOnReport
                var converter = new EnumToDisplayAttributeConverter();

                // The enum value name, not the display name, becomes the section title, so each
                // reportable activity needs a matching DrabeBexActivity member whose "Name"
                // display attribute equals its NameOnReport.
                foreach(DrabeBexActivity eachActivity in Enum.GetValues(typeof(DrabeBexActivity)))
                {
                    string activityName = (string)converter.Convert(eachActivity, typeof(DrabeBexActivity), "Name", CultureInfo.InvariantCulture);
                    if(NameOnReport == activityName)
                    {
                        sectionForReport = new Section(eachActivity.ToString(), string.Empty, Result.ToString());

                        foreach (var childFromReport in GetChecklistTablesForCustomerReportItems())
                        {
                            ICustomerReportItem report = childFromReport;
                            sectionForReport.addChild(ref report);
                        }

                        var comments = AddComments();
                        if (comments != null)
                        {
                            sectionForReport.addChild(ref comments);
                        }
                        // Only the first matching enum member is used.
                        break;
                    }
                }

                // Any exception while building or writing the entry is swallowed, so a report
                // failure never fails the checklist.
                CustomerReportFileHandler.AddDataToFile(sectionForReport);
            }
            catch (Exception)
            {
                //nothing
            }
        }

        /// <summary>
        /// Name to be displayed in the customer report.
        /// </summary>
        /// <returns>Name in report.</returns>
        protected virtual string NameOnReport => Name;

        /// <summary>
        /// Header text for the first table column.
        /// </summary>
        /// <returns>Header text for the first table column.</returns>
        protected virtual string TableHeaderOneText => Text.Task;

        /// <summary>
        /// Items without options are skipped; for the rest First throws when no option is checked,
        /// which the caller's catch absorbs.
        /// </summary>
        protected override IEnumerable<ICustomerReportItem> GetChecklistTablesForCustomerReportItems()
        {
            ICustomerReportItem checklistTable = TableBuilder.createTable(string.Empty, NameOnReport, TableHeaderOneText, Text.Result);

            foreach (var checklistItem in Checklist)
            {
                if (checklistItem.Options.Any())
                {
                    // The report cell shows the option Name of the first checked option, even on
                    // multiple-choice items.
                    TableBuilder.addDataRowToTable((Table)checklistTable, string.Empty, string.Empty, checklistItem.Text, checklistItem.Options.First(option => option.IsChecked).Name);
                }
            }

            return new List<ICustomerReportItem> { checklistTable };
        }

        /// <summary>
        /// Provides checklist comments.
        /// </summary>
        /// <returns>List of steps and their results.</returns>
        protected virtual ICustomerReportItem AddComments()
        {
            // Null means no comments child is added to the report section.
            return null;
        }

    }
}
