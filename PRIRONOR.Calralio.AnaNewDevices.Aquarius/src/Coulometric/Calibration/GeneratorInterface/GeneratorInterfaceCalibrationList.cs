/*
 * Defines the one-item checklist for the generator interface calibration, with an empty title.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Calibration.GeneratorInterface
{
    using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Calibration;
    using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest;
    using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
    using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
    using System;

    public class GeneratorInterfaceCalibrationList : ChecklistBaseCalibrationList, IGeneratorInterfaceCalibrationList
    {
        public String Title => string.Empty;

        public GeneratorInterfaceCalibrationList()
        {
            // Has the same shape as the adjustment list's item, but targets the calibration test
            // and passes true instead of false as the sixth argument.
            TestList = new ChecklistTestItem[]
            {
                new ChecklistTestItem("1", AquariusTest.CalibrateGeneratorInterface, "A)",  this.CreateOptions(), false, true, null)
            };
        }
    }
}
