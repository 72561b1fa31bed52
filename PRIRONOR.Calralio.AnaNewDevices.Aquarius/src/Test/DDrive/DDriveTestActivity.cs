/*
 * DDrive test activity with no behaviour of its own. DDriveTestBaseActivity runs the test, and
 * this class only hands it the injected services, the DDrive test list and the manual checklist.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test.DDrive;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.FunctionalTestTools;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.DDrive
{
    /// <summary>
    /// Activity that performs a DDrive test.
    /// </summary>
    public class DDriveTestActivity : DDriveTestBaseActivity
    {
        #region Constructor

        /// <summary>
        /// The one connected module manager fills both module-manager parameters of the base
        /// constructor. DDriveWorkflowTestActivity instead passes a defined-module manager and a
        /// connected manager there. testList and manualChecklist are the DDrive test list and the
        /// DDrive checklist.
        /// </summary>
        public DDriveTestActivity(IDDriveTestList testList,
                                  ICore core,
                                  IArmService armService,
                                  IDeviceCommunication deviceCommunication,
                                  IConnectedModuleManager moduleManager,
                                  IMethodExecutor methodExecutor,
                                  IFunctionalTestToolsDataList functionalTestToolDataList,
                                  IEventNotifier eventNotifier,
                                  IRecordService recordService,
                                  IDDriveChecklist manualChecklist)
            : base(testList, core, armService, deviceCommunication, moduleManager, moduleManager, methodExecutor,
                   functionalTestToolDataList, eventNotifier, recordService, manualChecklist)
        {
        }

        #endregion Constructor
    }
}
