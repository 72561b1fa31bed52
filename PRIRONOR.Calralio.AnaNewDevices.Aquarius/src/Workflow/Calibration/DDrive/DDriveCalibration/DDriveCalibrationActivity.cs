/*
 * D-drive calibration step that passes the executable constructing it to the single-module
 * functional test base activity.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Calibration.DDrive.DDriveCalibration {
    public class DDriveCalibrationActivity : SingleModuleFunctionalTestBaseActivity {
        public DDriveCalibrationActivity(DDriveCalibrationExecutable executable) : base(executable) {}
    }
}
