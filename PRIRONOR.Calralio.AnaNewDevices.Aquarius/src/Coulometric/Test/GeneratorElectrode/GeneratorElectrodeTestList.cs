/*
 * Defines the two-step checklist for the generator electrode test. Step A) checks the interface
 * and step B) checks the function. Each step gets a fresh option set from CreateOptions.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Test.GeneratorElectrode
{
    public class GeneratorElectrodeTestList : ChecklistBaseTestList, IGeneratorElectrodeTestList
    {
        #region Implementation of ITestList

        public string Title => AquariusText.PerformTest;

        public GeneratorElectrodeTestList()
        {
            // Both items pass false for the two trailing ChecklistTestItem arguments, just like
            // the last item of the main device list.
            TestList = new[]
            {
                new ChecklistTestItem("1", AquariusTest.GeneratorElectrodeInterface, "A)", CreateOptions(), false, false),
                new ChecklistTestItem("2", AquariusTest.GeneratorElectrodeFunctional , "B)",CreateOptions(), false, false)
            };
        }

        #endregion
    }
}
