/*
 * Fixes the EasyVis diagnosis values at a minimum wavelength of 330 and EVIS model compatibility;
 * the table shows only while the current compatibility is EVIS.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Test.Diagnosis.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Device.EasyVis.Diagnosis
{
    public class EvisDiagnosisValues : DiagnosisBaseValues
    {
        protected override decimal MinWavelength { get; } = 330;
        protected override bool IsTableVisible => CurrentModelCompatibility == ModelCompatibility;
        public override EModelCompatibility ModelCompatibility => EModelCompatibility.EVIS;
    }
}
