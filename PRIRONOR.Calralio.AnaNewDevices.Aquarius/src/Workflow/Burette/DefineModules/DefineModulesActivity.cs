/*
 * Module definition step of the burette calibration chapter; it ties the base define-modules logic
 * to the burette calibration system overview, which limits the modules to dDrive and burette.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Burette.DefineModules.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Burette.DefineModules
{
    public class DefineModulesActivity : DefineModulesBaseActivity
    {
        public DefineModulesActivity(IBuretteCalibrationSystemOverview systemOverview, ICore core, IRecordService recordService)
            : base(systemOverview, core, recordService)
        {
        }
    }
}
