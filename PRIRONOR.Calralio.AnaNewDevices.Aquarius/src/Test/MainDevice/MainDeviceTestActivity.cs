/*
 * Holds the main-device test: an activity that forwards its services to
 * MainDeviceTestBaseActivity, and the checklist it runs. The list defines seven items, A) to G):
 * USB, actor bus, sensor input, Ethernet interface, internal stirrer and two sensor cables. All of
 * them set needTwoLines to false.
 */
using PRIRONOR.Calralio.Activity.MultipleChecklist;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test.MainDevice;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.Record;
using DataTestNames = PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.AquariusTest;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Executor;
using PRIRONOR.Calralio.DSM.Arm.V1;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.MainDevice
{
    #region MainDeviceTestActivity

    public class MainDeviceTestActivity : MainDeviceTestBaseActivity
    {
        /// <summary>
        /// The list arrives through IMainDeviceTestList, which MainDeviceTestList implements, so
        /// the base works on whatever items the injected list sets up.
        /// </summary>
        public MainDeviceTestActivity(IMainDeviceTestList testList,
            ICore core,
            IArmService armService,
            IDeviceCommunication deviceCommunication,
            IConnectedModuleManager moduleManager,
            IMethodExecutor methodExecutor,
            IEventNotifier eventNotifier,
            IRecordService recordService) : base(testList, core, armService, deviceCommunication, moduleManager, methodExecutor, eventNotifier, recordService)
        {
        }
    }

    #endregion


    #region TestList

    /// <summary>
    /// Title comes from the shared perform-test resource text, and the items go into the inherited
    /// TestList in the constructor.
    /// </summary>
    public class MainDeviceTestList : ChecklistBaseTestList, IMainDeviceTestList
    {
        #region Properties

        public string Title { get { return Properties.AquariusText.PerformTest; } }

        #endregion


        #region Con-/Destructor

        public MainDeviceTestList()
        {
            // Each item pairs a CHECK_ID constant from the base, a name from the test data, a
            // letter label and fresh options from CreateOptions. IDs and labels run in step, from
            // 1/A to 7/G.
            TestList = new[]
            {
                // Manueller Test
                new ChecklistTestItem(CHECK_ID_1, DataTestNames.Usb, "A)", CreateOptions(), needTwoLines: false),
                new ChecklistTestItem(CHECK_ID_2, DataTestNames.ActorBus, "B)", CreateOptions(), needTwoLines: false),
                new ChecklistTestItem(CHECK_ID_3, DataTestNames.SensorInput, "C)", CreateOptions(), needTwoLines: false),
                new ChecklistTestItem(CHECK_ID_4, DataTestNames.EthernetInterface, "D)", CreateOptions(), needTwoLines: false),
                new ChecklistTestItem(CHECK_ID_5, DataTestNames.InternalStirrer, "E)", CreateOptions(), needTwoLines: false),
                new ChecklistTestItem(CHECK_ID_6, DataTestNames.SensorCable, "F)", CreateOptions(), needTwoLines: false),
                new ChecklistTestItem(CHECK_ID_7, DataTestNames.SensorCableAdditional, "G)", CreateOptions(), needTwoLines: false)
            };
        }
        #endregion
    }

    #endregion
}
