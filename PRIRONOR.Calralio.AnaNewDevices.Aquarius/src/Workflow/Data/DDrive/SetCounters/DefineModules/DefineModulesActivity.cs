/*
 * DDrive module-definition activity. Unlike the Burette and DPump variants, it takes
 * IDDriveSetCountersSystemOverview, which shows only dDrive modules, and hands it with core and
 * record service to the define-modules base.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Data.DDrive.SetCounters.DefineModules.Data;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Data.DDrive.SetCounters.DefineModules
{
    public class DefineModulesActivity : DefineModulesBaseActivity
    {
        #region Constructors

        public DefineModulesActivity(IDDriveSetCountersSystemOverview systemOverview, ICore core, IRecordService recordService)
            : base(systemOverview, core, recordService)
        {
        }

        #endregion
    }
}
