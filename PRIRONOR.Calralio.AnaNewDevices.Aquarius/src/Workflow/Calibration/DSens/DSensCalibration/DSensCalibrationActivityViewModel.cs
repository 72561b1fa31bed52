/*
 * View model for the D-Sens calibration step; it adds nothing to the functional test base view
 * model except requiring the D-Sens activity type.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Calibration.DSens.DSensCalibration {
    public class DSensCalibrationActivityViewModel : SingleModuleFunctionalTestBaseActivityViewModel {
        public DSensCalibrationActivityViewModel(DSensCalibrationActivity activity) : base(activity) {}
    }
}
