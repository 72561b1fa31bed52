/*
 * Binds the shared module-counter activity to the burette. It fixes the module type to Burette and
 * passes the burette counter set and every service unchanged to ModuleCountersBaseActivity, which
 * holds the rest of the behaviour.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModuleCounters;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.DefineModules.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.Burette.SetCounters
{
  public class SetCountersActivity : ModuleCountersBaseActivity
  {
    protected override ModuleType ModuleType
    {
      get
      {
        return ModuleType.Burette;
      }
    }

    /// <summary>
    /// Typing propertyList as IBuretteCounters means only the burette counter set can be supplied
    /// to this activity.
    /// </summary>
    public SetCountersActivity(IBuretteCounters propertyList, IConnectedModuleManager connectedModuleManager,
      IFunctionalTestDefinedModuleManager moduleManager, ICore core, IDeviceCommunication deviceCommunication,
      IRecordService recordService, IArmService armService)
      : base(propertyList, connectedModuleManager, moduleManager, core, deviceCommunication, recordService, armService)
    {
    }
  }
}
