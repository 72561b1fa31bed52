/*
 * Ties the DPump checklist to DPumpTestBaseActivity. The checklist, core, device communication,
 * connected-module manager, record service and arm service are forwarded unchanged, so all test
 * behaviour lives in the base.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test.DPump;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.DPump
{
    public class DPumpTestActivity : DPumpTestBaseActivity
    {
        public DPumpTestActivity(IFunctionalTestDPumpList checklist, 
            ICore core,
            IDeviceCommunication deviceCommunication, 
            IConnectedModuleManager moduleManager,
            IRecordService recordService,
            IArmService armService) : base(checklist, core, deviceCommunication, moduleManager, recordService, armService)
        {
        }
    }
}
