/*
 * Defines the one-item checklist for the generator interface adjustment, titled from the localized
 * resource text.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Adjustment.GeneratorInterface
{
    using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest;
    using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
    using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

    public class GeneratorInterfaceAdjustmentList : ChecklistBaseTestList, IGeneratorInterfaceAdjustmentList
    {
        public string Title => AquariusText.GeneratorInterfaceTitle;

        public GeneratorInterfaceAdjustmentList()
        {
            // Holds a single item labelled "1" and "A)" for the adjustment test, with both flags
            // false and a null last argument.
            TestList = new ChecklistTestItem[]
            {
                new ChecklistTestItem("1", AquariusTest.GeneratorInterfaceAdjustment, "A)",  this.CreateOptions(), false, false, null)
            };
        }
    }
}
