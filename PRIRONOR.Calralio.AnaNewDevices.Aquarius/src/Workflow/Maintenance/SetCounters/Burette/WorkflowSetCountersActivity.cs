/*
 * Maintenance counters activity for burette modules. It hands the counter list, the module
 * managers, device communication, the record service and the ARM service to the generic
 * module-counters activity, and it sets only the module type and the title text.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModuleCounters;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.Burette.SetCounters;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.DefineModules.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.DefineNextSteps;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Preparation;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Properties;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.SetCounters.Burette
{
    public class WorkflowSetCountersActivity : ModuleCountersBaseActivity
    {
        /// <summary>
        /// Makes the base activity work on burette modules.
        /// </summary>
        protected override ModuleType ModuleType => ModuleType.Burette;

        /// <summary>
        /// Title text shown for this burette counters step.
        /// </summary>
        public override string ActivityNameTextId => AquariusText.BuretteSetResetCountersTitle;

        public WorkflowSetCountersActivity(IBuretteCounters propertyList, IConnectedModuleManager connectedModuleManager, IFunctionalTestDefinedModuleManager moduleManager, ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService, IArmService armService) :
            base(propertyList, connectedModuleManager, moduleManager, core, deviceCommunication, recordService, armService)
        {
        }
    }
}
