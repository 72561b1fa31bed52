/*
 * Supplies the diagnosis data for the EasyUv variant: the filter-position texts pass straight to
 * the base class, and table setup fills the reference-material table with exactly one
 * EuvDiagnosisValues entry.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Test.Diagnosis.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Device.EasyUv.Diagnosis
{
    public class EuvDiagnosisData : DiagnosisBaseData
    {
        public EuvDiagnosisData(IFilterPositionEnumTexts filterPositionEnumTexts) : base(filterPositionEnumTexts)
        {

        }

        protected override void InitializeTableValues()
        {
            ReferenceMaterialTable = new DiagnosisBaseValues[]
            {
                new EuvDiagnosisValues()
            };

            // Runs after the table is assigned and sets the selected model compatibility from
            // whatever Values reports.
            ModelCompatibility.NewSelectedValue = Values.ModelCompatibility;
        }
    }
}
