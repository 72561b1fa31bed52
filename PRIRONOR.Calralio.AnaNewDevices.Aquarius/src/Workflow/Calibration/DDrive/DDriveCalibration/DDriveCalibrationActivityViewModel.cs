/*
 * View model for the d-drive calibration step; it adds nothing to the functional test base view
 * model except requiring the d-drive activity type.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Calibration.DDrive.DDriveCalibration {
    public class DDriveCalibrationActivityViewModel : SingleModuleFunctionalTestBaseActivityViewModel {
        public DDriveCalibrationActivityViewModel(DDriveCalibrationActivity activity) : base(activity) {}
    }
}
