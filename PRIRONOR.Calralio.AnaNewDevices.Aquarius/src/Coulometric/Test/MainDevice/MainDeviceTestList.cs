/*
 * Builds the fixed checklist of main-device tests. The constructor fills the inherited TestList
 * with nine items, each with a number from "1" to "9", a test text, a label from "A)" to "I)" and
 * a result from its own CreateOptions call. Title gives the checklist a localized heading.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test.MainDevice;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.MainDevice;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Test.MainDevice
{
  public class MainDeviceTestList : ChecklistBaseTestList, IMainDeviceTestList
  {
    public string Title
    {
      get { return AquariusText.PerformTest; }
    }

    public MainDeviceTestList()
    {
      // Array order sets the order of the list, and numbers and letters are set by hand. An
      // inserted or removed item means renumbering the items after it so both sequences stay in
      // step.
      TestList = new ChecklistTestItem[]
      {
        new ChecklistTestItem("1", AquariusTest.Usb, "A)", CreateOptions()),
        new ChecklistTestItem("2", AquariusTest.ActorBus, "B)", CreateOptions()),
        new ChecklistTestItem("3", AquariusTest.SensorInput, "C)", CreateOptions()),
        new ChecklistTestItem("4", AquariusTest.GeneratorElectrodeInterface, "D)", CreateOptions()), 
        new ChecklistTestItem("5", AquariusTest.EthernetInterface, "E)", CreateOptions()),
        new ChecklistTestItem("6", AquariusTest.InternalStirrer, "F)", CreateOptions()),
        new ChecklistTestItem("7", AquariusTest.SensorCable, "G)", CreateOptions()), 
        new ChecklistTestItem("8", AquariusTest.GeneratorInterfaceCable, "H)", CreateOptions()), 
        new ChecklistTestItem("9", AquariusTest.SensorCableAdditional, "I)", CreateOptions())
      };
    }
  }
}
