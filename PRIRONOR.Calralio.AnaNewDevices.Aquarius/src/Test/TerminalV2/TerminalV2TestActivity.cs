/*
 * Terminal V2 test activity that adds nothing to its base and forwards its eight dependencies,
 * from the test list to the record service, unchanged. All of its behavior therefore lives in the
 * base activity.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.DeviceProperties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test.TerminalV2;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.TerminalV2
{
    public class TerminalV2TestActivity : TerminalV2TestBaseActivity
    {
        /// <summary>
        /// It uses only the connected module manager, with no functional test tools or manual
        /// checklist.
        /// </summary>
        public TerminalV2TestActivity(ITerminalV2TestList testList, ICore core, IArmService armService, 
            IDeviceCommunication deviceCommunication, IConnectedModuleManager moduleManager,
            IMethodExecutor methodExecutor, IEventNotifier eventNotifier, IRecordService recordService) 
            : base(testList, core, armService, deviceCommunication, moduleManager,
                methodExecutor, eventNotifier, recordService)
        {
        }
    }
}
