/*
 * Module-definition step for d-drive calibration. It gives the base activity the d-drive
 * calibration system overview, which shows only d-drive modules, along with core and the record
 * service.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Calibration.DDrive.DefineModules.Data;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Calibration.DDrive.DefineModules {
    public class DefineModulesActivity : DefineModulesBaseActivity {
        public DefineModulesActivity(IDDriveCalibrationSystemOverview systemOverview, ICore core, IRecordService recordService) : base(systemOverview, core, recordService) {}
    }
}
