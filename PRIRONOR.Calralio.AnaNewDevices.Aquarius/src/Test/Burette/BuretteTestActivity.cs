/*
 * Burette test activity with no behaviour of its own. All test logic is in
 * BuretteTestBaseActivity, and this class only hands it the injected services, the Burette test
 * list and the manual checklist.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test.Burette;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.FunctionalTestTools;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.Burette
{
    /// <summary>
    /// Activity that performs a Burette test.
    /// </summary>
    public class BuretteTestActivity : BuretteTestBaseActivity
    {
        #region Constructor

        /// <summary>
        /// The one connected module manager fills both module-manager parameters of the base
        /// constructor, so the base sees the same instance in both roles.
        /// DDriveWorkflowTestActivity passes a separate defined-module manager and connected
        /// manager there instead.
        /// </summary>
        public BuretteTestActivity(IBuretteTestList testList,
                                   ICore core,
                                   IArmService armService,
                                   IDeviceCommunication deviceCommunication,
                                   IConnectedModuleManager moduleManager,
                                   IMethodExecutor methodExecutor,
                                   IFunctionalTestToolsDataList functionalTestToolDataList,
                                   IEventNotifier eventNotifier,
                                   IRecordService recordService,
                                   IBuretteChecklist manualChecklist)
            : base(testList, core, armService, deviceCommunication, moduleManager, moduleManager, methodExecutor,
                   functionalTestToolDataList, eventNotifier, recordService, manualChecklist)
        {
        }

        #endregion Constructor
    }
}
