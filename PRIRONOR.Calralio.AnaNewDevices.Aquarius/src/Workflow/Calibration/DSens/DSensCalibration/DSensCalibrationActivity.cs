/*
 * D-Sens calibration step that passes the executable constructing it to the single-module
 * functional test base activity.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Calibration.DSens.DSensCalibration {
    public class DSensCalibrationActivity : SingleModuleFunctionalTestBaseActivity {
        public DSensCalibrationActivity(DSensCalibrationExecutable executable) : base(executable) {}
    }
}
