/*
 * Executable for burette calibration, reporting as TypeOfReport.Calibration and otherwise
 * following the same pattern as the adjustment executables. It takes the burette calibration
 * workflow collection and the Aquarius report file handler, creates its own activity, and clears
 * the internal-only remark flag whenever an item starts. It reads the last workflow control and
 * its details from a customer report through a new AquariusFunctionalTestsReport built with an
 * empty string.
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

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Burette.BuretteCalibration
{
    public class BuretteCalibrationExecutable : AquariusReportBaseExecutable
    {
        private readonly IActivity _buretteCalibrationActivity;

        public override string Name => AquariusText.CalibrateBuretteTitle;

        protected override TypeOfReport TypeOfReport => TypeOfReport.Calibration;

        protected override IActivity WorkflowActivity => _buretteCalibrationActivity;

        public BuretteCalibrationExecutable(IBuretteCalibrationWorkflowCollection buretteCalibrationWorkflowChapters, IAquariusCustomerReportFileHandler customerReportFileHandler, IRecordService recordService)
          : base(buretteCalibrationWorkflowChapters, customerReportFileHandler, recordService)
        {
            // The activity is built after the base constructor has run, with the executable itself
            // passed in. Chapters is then reset to an empty collection, replacing anything the
            // base set.
            _buretteCalibrationActivity = new BuretteCalibrationActivity(this);
            Chapters = new ObservableCollection<Chapter>();
        }

        public override void StartItem(IWorkflowItem item)
        {
            base.StartItem(item);
            // Applied after base.StartItem so the flag targets the activity that is current once
            // starting completes; when there is none, nothing changes.
            if (CurrentActivity != null)
            {
                CurrentActivity.IsRemarkForInternalUseOnly = false;
            }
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
