/*
 * DDrive test activity used in the functional-test workflow. It has no logic of its own and
 * differs from DDriveTestActivity only in what it hands to DDriveTestBaseActivity: the workflow
 * test list, and separate managers for defined and connected modules.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test.DDrive;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.FunctionalTestTools;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.DefineModules.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.DDrive.Workflow
{
    /// <summary>
    /// Activity that performs a DDrive workflow test.
    /// </summary>
    public class DDriveWorkflowTestActivity : DDriveTestBaseActivity
    {
        #region Constructor

        /// <summary>
        /// moduleManager, the defined-module manager, goes into the base's first module-manager
        /// parameter, and connectedModuleManager goes into the second. The plain DDrive activity
        /// passes one connected manager to both. The manual checklist is the same IDDriveChecklist
        /// type the plain activity uses.
        /// </summary>
        public DDriveWorkflowTestActivity(IDDriveWorkflowTestList testList,
                                          ICore core,
                                          IArmService armService,
                                          IDeviceCommunication deviceCommunication,
                                          IFunctionalTestDefinedModuleManager moduleManager,
                                          IConnectedModuleManager connectedModuleManager,
                                          IMethodExecutor methodExecutor,
                                          IFunctionalTestToolsDataList functionalTestToolDataList,
                                          IEventNotifier eventNotifier,
                                          IRecordService recordService,
                                          IDDriveChecklist manualChecklist)
            : base(testList, core, armService, deviceCommunication, moduleManager, connectedModuleManager, methodExecutor,
                   functionalTestToolDataList, eventNotifier, recordService, manualChecklist)
        {
        }

        #endregion Constructor
    }
}
