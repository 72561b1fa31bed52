/*
 * Supplies the diagnosis data for the EasyVis variant, passing the filter-position texts to the
 * base and filling the reference-material table with one EvisDiagnosisValues entry.
 */
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Test.Diagnosis.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Device.EasyVis.Diagnosis
{
    public class EvisDiagnosisData : DiagnosisBaseData
    {
        public EvisDiagnosisData(IFilterPositionEnumTexts filterPositionEnumTexts) : base(filterPositionEnumTexts)
        {

        }

        protected override void InitializeTableValues()
        {
            ReferenceMaterialTable = new DiagnosisBaseValues[]
            {
                new EvisDiagnosisValues()
            };

            // Set after the table is assigned, from whatever Values reports.
            ModelCompatibility.NewSelectedValue = Values.ModelCompatibility;
        }
    }
}
