/*
 * Single-module functional test workflow for D-Sens. It names itself with DSensM143Title and gets
 * its chapters through the D-Sens calibration chapter factory handed to the base.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Calibration.DSens.DSensCalibration.Data {
    public class DSensCalibrationWorkflow : SingleModuleFunctionalTestBaseWorkflow, IDSensCalibrationWorkflow {
        public override string Name {get { return AquariusText.DSensM143Title;}}

        public DSensCalibrationWorkflow(IDSensCalibrationTestChapterFactory testChapterFactory) : base(testChapterFactory) {}
    }
}
