/*
 * Single-module functional test workflow for d-drives. It names itself with the d-drive title and
 * gets its chapters through the d-drive calibration chapter factory handed to the base.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Calibration.DDrive.DDriveCalibration.Data {
    public class DDriveCalibrationWorkflow : SingleModuleFunctionalTestBaseWorkflow, IDDriveCalibrationWorkflow {
        public override string Name {get { return AquariusText.DDrivesTitle;}}

        public DDriveCalibrationWorkflow(IDDriveCalibrationTestChapterFactory testChapterFactory) : base(testChapterFactory) {}
    }
}
