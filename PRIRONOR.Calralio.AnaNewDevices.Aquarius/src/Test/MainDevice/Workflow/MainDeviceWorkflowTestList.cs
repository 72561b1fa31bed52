/*
 * Defines the checklist for the main-device workflow test: the same seven items, A) to G), as
 * MainDeviceTestList, titled with the shared perform-test text.
 */
using PRIRONOR.Calralio.Activity.MultipleChecklist;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test.MainDevice;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.Record;
using DataTestNames = PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.AquariusTest;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.MainDevice.Workflow
{
    #region TestList

    /// <summary>
    /// Implements IMainDeviceWorkflowTestList so it can be supplied to
    /// MainDeviceWorkflowTestActivity. The item array is built once per instance, in the
    /// constructor.
    /// </summary>
    public class MainDeviceWorkflowTestList : ChecklistBaseTestList, IMainDeviceWorkflowTestList
    {
        #region Properties

        public string Title { get { return Properties.AquariusText.PerformTest; } }

        #endregion


        #region Con-/Destructor

        public MainDeviceWorkflowTestList()
        {
            // Items A) to F) set needTwoLines to true, while G), the additional sensor cable, sets
            // it to false. This is the only difference from the non-workflow list, where all seven
            // are false.
            TestList = new[]
            {
                // Manueller Test
                new ChecklistTestItem(CHECK_ID_1, DataTestNames.Usb, "A)", CreateOptions(), needTwoLines: true),
                new ChecklistTestItem(CHECK_ID_2, DataTestNames.ActorBus, "B)", CreateOptions(), needTwoLines: true),
                new ChecklistTestItem(CHECK_ID_3, DataTestNames.SensorInput, "C)", CreateOptions(), needTwoLines: true),
                new ChecklistTestItem(CHECK_ID_4, DataTestNames.EthernetInterface, "D)", CreateOptions(), needTwoLines: true),
                new ChecklistTestItem(CHECK_ID_5, DataTestNames.InternalStirrer, "E)", CreateOptions(), needTwoLines: true),
                new ChecklistTestItem(CHECK_ID_6, DataTestNames.SensorCable, "F)", CreateOptions(), needTwoLines: true),
                new ChecklistTestItem(CHECK_ID_7, DataTestNames.SensorCableAdditional, "G)", CreateOptions(), needTwoLines: false)
            };
        }

        #endregion
    }

    #endregion
}
