/*
 * Base for tests made only of checklists. It turns each source checklist item into a numbered
 * single-module checklist. When the customer report is built, it writes one report section per
 * module checklist. Subclasses supply the test type and the module data, and the same ModuleData
 * is attached to every generated checklist. Each section holds the module name, serial number and
 * software version, then the tables from AquariusTableHelper, any extra tables from
 * GetAdditionalTables, and finally a remarks table shared by all sections.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Activity.MultipleChecklist;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Checklist.MultipleChecklist;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportFunctions.ReportHelper;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.WorkflowBase.CustomerReportXmlGenerators.CertificateReport;
using PropertiesText = PRIRONOR.Calralio.Properties.Text;
using MultipleChecklistBaseActivity = PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Checklist.MultipleChecklist.MultipleChecklistBaseActivity;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test.ChecklistOnly
{
    public abstract class ChecklistOnlyTestBaseActivity : MultipleChecklistBaseActivity
    {
        /// <summary>
        /// Source checklist set; its ChecklistList is expanded into per-module checklists in
        /// GetInitializedChecklist.
        /// </summary>
        private readonly IMultipleBaseChecklist _checklistItems;

        protected abstract AquariusTest TestType { get; }
        protected abstract ModuleData ModuleData { get; }
        public ChecklistOnlyTestBaseActivity(IMultipleBaseChecklist checklist, ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService)
            : base(checklist, core, deviceCommunication, recordService)
        {
            _checklistItems = checklist;
        }

        protected override Task<List<ISingleBaseChecklist>> GetInitializedChecklist(CancellationToken cancellationToken)
        {
            var checklistList = new List<ISingleBaseChecklist>();
            // Counter used as the checklist ID; the post-increment gives three items the IDs "1",
            // "2" and "3".
            var i = 1;

            foreach (var checklistItem in _checklistItems.ChecklistList)
            {
                checklistList.Add(new SingleModuleChecklist($"{i++}", checklistItem, ModuleData, "", "", "", "", true));
            }

            // The list is built synchronously, so it is wrapped in an already completed task.
            return Task.FromResult(checklistList);
        }

        private Section CreateReportSection(AquariusTest testType, IModuleData moduleData)
        {
            // Title is the test type's name, with the serial number appended only when it is not
            // empty; for example, a serial of "A1" gives "<TestType> A1".
            var testName = $"{testType}";

            if (moduleData.SerialNumber != string.Empty)
            {
                testName += $" {moduleData.SerialNumber}";
            }

            // Result is read when the section is built, so the section reflects the activity's
            // result at report time.
            var returnSection = new Section(testName, "", Result.ToString());

            ICustomerReportItem newItem = new Text("ModuleName", moduleData.Name);
            returnSection.addChild(ref newItem);
            newItem = new Text("SerialNumber", moduleData.SerialNumber);
            returnSection.addChild(ref newItem);
            newItem = new Text("SoftwareVersion", moduleData.SoftwareVersion);
            returnSection.addChild(ref newItem);

            return returnSection;
        }

        protected override void CreateCustomerReportEntry()
        {
            // Remarks default to PropertiesText.Na; a non-empty remark is converted to an
            // HTML-safe string before it goes into the table.
            var RemarkString = PropertiesText.Na;
            if (Remark.Length > 0)
            {
                RemarkString = CertificateTableHelper.ConvertToSafeHtmlString(Remark);
            }

            // The remarks table is built once, and the same instance is added to every module
            // section.
            ICustomerReportItem whiteSpace = TableBuilder.createTable("Remarks", PropertiesText.RemarksTitle, PropertiesText.TextValue);
            TableBuilder.addDataRowToTable((Table)whiteSpace,
                "",
                "",
                RemarkString);

            foreach (ISingleBaseChecklist item in ChecklistList)
            {
                // Checklists that are not ISingleModuleChecklist are skipped and produce no
                // section.
                var singleChecklist = item as ISingleModuleChecklist;
                if (singleChecklist != null)
                {
                    var section = CreateReportSection(TestType, singleChecklist.ModuleData);

                    foreach (var childItem in
                        AquariusTableHelper.GetTablesForReport(TestType, singleChecklist))
                    {
                        ICustomerReportItem customerReportItem = childItem;
                        section.addChild(ref customerReportItem);
                    }

                    foreach (var childItem in GetAdditionalTables())
                    {
                        ICustomerReportItem customerReportItem = childItem;
                        section.addChild(ref customerReportItem);
                    }

                    // Added last, so the remarks always follow the test tables in each section.
                    section.addChild(ref whiteSpace);

                    // Each section is written to the report file as soon as it is complete.
                    CustomerReportFileHandler.AddDataToFile(section);
                }
            }
        }

        /// <summary>
        /// Hook for subclasses to add tables to every module section; by default it adds none. It
        /// is called once per section, so a new list is returned each time.
        /// </summary>
        protected virtual List<ICustomerReportItem> GetAdditionalTables()
        {
            return new List<ICustomerReportItem>();
        }
    }
}
