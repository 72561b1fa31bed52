/*
 * Runs the ISO 8655 burette calibration as an executable that produces a report. It names the run,
 * tags the report type and owns the one activity that stands for it in the workflow. The chapter
 * collection, report file handler and record service go to the base class, and the constructor
 * starts with an empty Chapters list. When an item is started, the base logic runs first, and the
 * resulting current activity, if there is one, is marked so its remark is not internal-only. The
 * last workflow control and its details are both read from the customer report through the
 * functional-tests report reader.
 */
using System.Collections.ObjectModel;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportFileHandler;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.CustomerReportXmlGenerators.CertificateReport;
using PRIRONOR.Calralio.WorkflowBase.Report;
using PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Burette.BuretteISO8655Calibration
{
    public class BuretteISO8655CalibrationExecutable : AquariusReportBaseExecutable
    {
        /// <summary>
        /// Created once in the constructor with this executable, then returned by WorkflowActivity.
        /// </summary>
        private readonly Activity.IActivity _buretteCalibrationActivity;

        public override string Name
        {
            get { return AquariusText.CalibrateISO8655Title; }
        }

        protected override TypeOfReport TypeOfReport
        {
            get { return TypeOfReport.BuretteISO8655Calibration; }
        }

        protected override Activity.IActivity WorkflowActivity
        {
            get { return _buretteCalibrationActivity; }
        }

        public BuretteISO8655CalibrationExecutable(IBuretteISO8655CalibrationWorkflowCollection buretteCalibrationWorkflowChapters,
            IAquariusCustomerReportFileHandler customerReportFileHandler, IRecordService recordService)
            : base(buretteCalibrationWorkflowChapters, customerReportFileHandler, recordService)
        {
            _buretteCalibrationActivity = new BuretteISO8655CalibrationActivity(this);
            Chapters = new ObservableCollection<Chapter>();
        }

        public override void StartItem(IWorkflowItem item)
        {
            base.StartItem(item);

            // The base call may leave no current activity, so the flag is set only when one
            // exists.
            if (CurrentActivity != null)
            {
                CurrentActivity.IsRemarkForInternalUseOnly = false;
            }
        }

        protected override TypeOfWorkflowControl GetLastWorkflowControl(ICustomerReport customerReport)
        {
            // Each call wraps the customer report in a new reader; the details method below does
            // the same.
            return new AquariusFunctionalTestsReport(customerReport).GetLastWorkflowControl();
        }

        protected override ICustomerReportItem GetLastWorkflowControlDetails(ICustomerReport customerReport)
        {
            return new AquariusFunctionalTestsReport(customerReport).GetLastWorkflowControlDetails();
        }
    }
}
