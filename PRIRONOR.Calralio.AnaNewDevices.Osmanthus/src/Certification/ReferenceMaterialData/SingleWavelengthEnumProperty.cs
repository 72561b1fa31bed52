/*
 * Wavelength enum property that shows the unit of the wrapped WavelengthEnumProperty and rebuilds
 * its choices for a given model compatibility.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Certification.ReferenceMaterialData
{
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
    using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Certification.ReferenceMaterialData;

    public class SingleWavelengthEnumProperty : SingleEnumBaseProperty
    {
        public string Unit => ((WavelengthEnumProperty)Property).Unit;

        public SingleWavelengthEnumProperty(WavelengthEnumProperty property): base(property)
        {
        }

        public void UpdateEnumList(EModelCompatibility selectedModelCompatibility)
        {
            ((WavelengthEnumProperty)Property).UpdateEnumList(selectedModelCompatibility);
            // Reset runs after the list is rebuilt, so it works on the updated choices.
            Reset();
        }
    }
}
