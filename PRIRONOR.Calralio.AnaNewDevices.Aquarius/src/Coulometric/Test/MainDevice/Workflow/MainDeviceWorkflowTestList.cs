/*
 * Defines the nine-step checklist for the main device workflow test, labelled A) to I) in the
 * order they are listed. Each step gets its own option set from CreateOptions, and the list title
 * is the shared PerformTest text.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.MainDevice.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Test.MainDevice.Workflow
{
    public class MainDeviceWorkflowTestList : ChecklistBaseTestList, IMainDeviceWorkflowTestList
    {
        #region Implementation of ITestList

        public string Title => AquariusText.PerformTest;

        public MainDeviceWorkflowTestList()
        {
            // The first arguments are not unique and not in label order: "4" is used for both D)
            // and E), and H) has "8" while I) has "7". Code must therefore not treat these strings
            // as unique keys or as a sort order.
            TestList = new[]
            {
                new ChecklistTestItem("1",AquariusTest.Usb,"A)",CreateOptions()),
                new ChecklistTestItem("2",AquariusTest.ActorBus,"B)",CreateOptions()),
                new ChecklistTestItem("3",AquariusTest.SensorInput,"C)",CreateOptions()),
                new ChecklistTestItem("4",AquariusTest.GeneratorElectrodeInterface,"D)",CreateOptions()),
                new ChecklistTestItem("4",AquariusTest.EthernetInterface,"E)",CreateOptions()),
                new ChecklistTestItem("5",AquariusTest.InternalStirrer,"F)",CreateOptions()),
                new ChecklistTestItem("6",AquariusTest.SensorCable,"G)", CreateOptions()),
                new ChecklistTestItem("8",AquariusTest.GeneratorInterfaceCable,"H)", CreateOptions()),
                new ChecklistTestItem("7",AquariusTest.SensorCableAdditional,"I)",CreateOptions(), false, false),
            };
        }

        #endregion
    }
}
