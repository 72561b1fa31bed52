/*
 * Binds the shared module counters activity to the dPump. It fixes the module type to dPump and
 * hands the counter property list and all services unchanged to ModuleCountersBaseActivity.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModuleCounters;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.DefineModules.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.DPump.SetCounters
{
  public class SetCountersActivity : ModuleCountersBaseActivity
  {
    protected override ModuleType ModuleType => ModuleType.dPump;

    /// <summary>
    /// Typing the first parameter as IDPumpCounters ties this activity to dPump counter definitions
    /// such as DPumpCounters.
    /// </summary>
    public SetCountersActivity(IDPumpCounters propertyList, IConnectedModuleManager connectedModuleManager,
      IFunctionalTestDefinedModuleManager moduleManager, ICore core, IDeviceCommunication deviceCommunication,
      IRecordService recordService, IArmService armService) : base(propertyList, connectedModuleManager, moduleManager,
      core, deviceCommunication, recordService, armService)
    {
    }
  }
}
