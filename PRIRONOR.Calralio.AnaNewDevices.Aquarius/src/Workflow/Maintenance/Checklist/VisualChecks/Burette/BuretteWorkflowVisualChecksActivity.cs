/*
 * Burette visual checks step of the maintenance workflow, set up as a module checklist activity
 * with name, Burette module type and section id. It also overrides how the checks feed the
 * customer report and how the step result is judged. For the report, each checklist becomes a
 * table keyed by its module's serial number, with one row per item that has options. The result is
 * ranked from worst to best: Error, then Warning, then WarningSkipped, otherwise OK. An empty
 * ChecklistOptions gives Warning.
 */
using System.Collections.Generic;
using System.Linq;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Activity.MultipleChecklist;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleChecklist;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Checklist.VisualChecks.Burette;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.DefineModules.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Checklist.MultipleChecklist;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportFunctions.ReportHelper;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;
using static PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties.AquariusText;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Checklist.VisualChecks.Burette
{
    public class BuretteWorkflowVisualChecksActivity : AquariusModuleChecklistBaseActivity
    {
        public override string Name => BuretteVisualChecksTitle;
        public override ModuleType ModuleType => ModuleType.Burette;
        protected override string SectionId => @"BuretteVisualChecks";
        protected override string SectionTitle => "";

        public BuretteWorkflowVisualChecksActivity(
            IBuretteVisualChecksList checklist, ICore core, IDeviceCommunication deviceCommunication,
            IFunctionalTestDefinedModuleManager moduleManager, IRecordService recordService,
            IArmService armService)
            : base(checklist, core, deviceCommunication, moduleManager, recordService, armService)
        {
        }

        protected override IEnumerable<ICustomerReportItem> GetChecklistTablesForCustomerReportItems()
        {
            var checklistTablesForCustomerReportItems = new List<ICustomerReportItem>();

            foreach (ISingleBaseChecklist table in ChecklistList)
            {
                // The cast requires every entry in ChecklistList to be an ISingleModuleChecklist;
                // any other type throws InvalidCastException. The table is created from the module
                // serial number, the checklist title and both report column headers.
                var checklistTable = TableBuilder.createTable(((ISingleModuleChecklist) table).ModuleData.SerialNumber, table.Title, table.Column1TitleForReport, table.Column2TitleForReport);

                foreach (IChecklistItem checklistItem in table.Checklist)
                {
                    // Items without options are left out of the report. For the rest, First
                    // requires a checked option and throws InvalidOperationException if none is
                    // checked.
                    if (checklistItem.Options.Any())
                    {
                        // The first two cells are empty strings, followed by the item text and the
                        // name of the selected option.
                        TableBuilder.addDataRowToTable((Table)
                            checklistTable, "", "" ,checklistItem.Text, checklistItem.Options.First(option => option.IsChecked).Name);
                    }
                }

                // Each table is added even when none of its items produced a row.
                checklistTablesForCustomerReportItems.Add(checklistTable);
            }

            return checklistTablesForCustomerReportItems;
        }

        /// <summary>
        /// The checks run worst first. If one item's checked option maps to Warning and another to
        /// WarningSkipped, the Error check finds nothing and the Warning check returns, so
        /// WarningSkipped is never reached.
        /// </summary>
        protected override ExecutorResult GetExecutorResult()
        {
            // With no checklist options at all, the result is Warning before any item is
            // inspected.
            if (!ChecklistOptions.Any())
            {
                return ExecutorResult.Warning;
            }

            // Single requires exactly one checked option in every item of every table; zero or
            // several checked options throw InvalidOperationException.
            if (ChecklistList.Any(table => table.Checklist.Any(item => item.Options.Single(option => option.IsChecked).RelatedResult == ExecutorResult.Error)))
            {
                // critical checks
                return ExecutorResult.Error;
            }

            if (ChecklistList.Any(table => table.Checklist.Any(item => item.Options.Single(option => option.IsChecked).RelatedResult == ExecutorResult.Warning)))
            {
                // nok checks
                return ExecutorResult.Warning;
            }

            if (ChecklistList.Any(table => table.Checklist.Any(item => item.Options.Single(option => option.IsChecked).RelatedResult == ExecutorResult.WarningSkipped)))
            {
                // skipped checks
                return ExecutorResult.WarningSkipped;
            }

            // OK is returned only when no checked option maps to Error, Warning or WarningSkipped.
            return ExecutorResult.OK;
        }
    }
}
