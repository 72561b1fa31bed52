using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.Accessories
{
    /// <summary>
    ///     Implementation of the accessories test activity
    /// </summary>
    public class AccessoriesTestActivity : ChecklistTestBaseActivity
    {
        /// <summary>
        ///     Gets the activity's name text id. This id will be looked up in the workflow's resource and must exist.
        /// </summary>
        /// <value>
        ///     Activity name text id that will be looked up in the workflow's resource.
        /// </value>
        public override string ActivityNameTextId
        {
            get
            {
                // This id must exist in the workflow's resources, as the base contract requires,
                // or the name lookup fails.
                return "Aquarius:AccessoriesTitle";
            }
        }

        /// <summary>
        ///     Gets the module type.
        /// </summary>
        /// <value>
        ///     The module type.
        /// </value>
        protected override ModuleType ModuleType
        {
            get
            {
                // The accessories checklist is tied to the D-Drive module type, whatever modules
                // are connected.
                return ModuleType.dDrive;
            }
        }

        /// <summary>
        ///     Gets the type of the test the derived activity is responsible for.
        /// </summary>
        /// <value>
        ///     The type of the test.
        /// </value>
        protected override AquariusTest TestType
        {
            get
            {
                // The base class uses this value to select the accessories test.
                return AquariusTest.Accessories;
            }
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="AccessoriesTestActivity" /> class.
        /// </summary>
        /// <param name="testList">The test list.</param>
        /// <param name="core">The core.</param>
        /// <param name="armService">The ARM service.</param>
        /// <param name="deviceCommunication">The device communication.</param>
        /// <param name="moduleManager">The module manager.</param>
        /// <param name="methodExecutor">The method executor.</param>
        /// <param name="eventNotifier">The event notifier.</param>
        /// <param name="recordService">The record service.</param>
        public AccessoriesTestActivity(IAccessoriesTestList testList, ICore core, IArmService armService, IDeviceCommunication deviceCommunication, IConnectedModuleManager moduleManager, IMethodExecutor methodExecutor, IEventNotifier eventNotifier, IRecordService recordService)
            : base(testList, core, armService, deviceCommunication, moduleManager, moduleManager, methodExecutor, null, eventNotifier, recordService, null)
        {
        }
    }
}
