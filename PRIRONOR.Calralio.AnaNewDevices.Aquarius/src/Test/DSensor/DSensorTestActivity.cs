/*
 * Concrete DSensor test activity that wires its dependencies into DSensorTestBaseActivity and adds
 * no logic of its own.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test.DSensor;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.FunctionalTestTools;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.DSensor
{
    #region DSensorTestActivity

    public class DSensorTestActivity : DSensorTestBaseActivity
    {
        /// <summary>
        /// The same connected-module manager is passed to the base twice, filling both
        /// module-manager slots. The workflow variant instead puts a defined-module manager in the
        /// first slot and the connected manager in the second.
        /// </summary>
        public DSensorTestActivity(IDSensorTestList testList,
            ICore core,
            IArmService armService,
            IDeviceCommunication deviceCommunication,
            IConnectedModuleManager moduleManager,
            IMethodExecutor methodExecutor,
            IFunctionalTestToolsDataList functionalTestToolDataList,
            IEventNotifier eventNotifier,
            IRecordService recordService) : base(testList, core, armService, deviceCommunication, moduleManager, moduleManager, methodExecutor, functionalTestToolDataList, eventNotifier, recordService)
        {

        }
    }

    #endregion
}
