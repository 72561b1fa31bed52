/*
 * Executable base for adjustment runs. It reports as TypeOfReport.Adjustment, starts with an empty
 * chapter list and clears the internal-only remark flag whenever an item starts. It also reads the
 * last workflow control and its details from a customer report. Both report lookups wrap the given
 * report in a new AquariusFunctionalTestsReport, built with an empty string, and delegate to it,
 * so no wrapper is kept between calls.
 */
using System.Collections.ObjectModel;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportFileHandler;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.WorkflowBase.CustomerReportXmlGenerators.CertificateReport;
using PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport;
using PRIRONOR.Calralio.WorkflowBase.Workflow;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment
{
    public abstract class AdjustmentWorkflowBaseExecutable : AquariusReportBaseExecutable
    {
        protected override TypeOfReport TypeOfReport => TypeOfReport.Adjustment;
        public AdjustmentWorkflowBaseExecutable(IAquariusBaseWorkflowCollection workflowCollection, ICustomerReportFileHandler customerReportFileHandler, IRecordService recordService)
          : base(workflowCollection, customerReportFileHandler, recordService)
        {
            // This runs after the base constructor, so any chapters set there are replaced by an
            // empty collection.
            Chapters = new ObservableCollection<Chapter>();
        }

        public override void StartItem(IWorkflowItem item)
        {
            // The flag is reset after the base start so that it applies to whatever
            // CurrentActivity is once starting completes; when there is none, nothing changes.
            base.StartItem(item);
            if (CurrentActivity != null)
                CurrentActivity.IsRemarkForInternalUseOnly = false;
        }

        protected override TypeOfWorkflowControl GetLastWorkflowControl(ICustomerReport customerReport)
        {
            return (TypeOfWorkflowControl)new AquariusFunctionalTestsReport(customerReport, string.Empty).GetLastWorkflowControl();
        }

        protected override ICustomerReportItem GetLastWorkflowControlDetails(ICustomerReport customerReport)
        {
            return new AquariusFunctionalTestsReport(customerReport, string.Empty).GetLastWorkflowControlDetails();
        }
    }
}
