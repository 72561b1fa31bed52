/*
 * Executable behind d-drive calibration. It passes the d-drive workflow collection, the customer
 * report file handler and the record service to the functional test base. It exposes one
 * DDriveCalibrationActivity, built around itself, as WorkflowActivity, so the executable and the
 * activity refer to each other.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportFileHandler;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Calibration.DDrive.DDriveCalibration.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Calibration.DDrive.DDriveCalibration {
    public class DDriveCalibrationExecutable : SingleModuleFunctionalTestBaseExecutable {
        private readonly IActivity _activity;

        public override string Name {
            get { return AquariusText.CalibrateDDriveTitle; }
        }
        
        protected override IActivity WorkflowActivity {
            get { return _activity; }
        }

        public DDriveCalibrationExecutable(IDDriveCalibrationWorkflowCollection workflowCollection, IAquariusCustomerReportFileHandler customerReportFileHandler, IRecordService recordService)
            : base(workflowCollection, customerReportFileHandler, recordService) {
            // The field is assigned in the constructor body, after the base constructor has
            // finished, so WorkflowActivity returns null if it is read during base construction.
            _activity = new DDriveCalibrationActivity(this);
            
        }
    }
}
