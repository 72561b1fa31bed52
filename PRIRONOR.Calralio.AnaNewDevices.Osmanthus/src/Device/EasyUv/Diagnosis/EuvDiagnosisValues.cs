/*
 * Fixes the EasyUv diagnosis values at a minimum wavelength of 190 and EUV model compatibility,
 * where the EasyVis counterpart uses 330 and EVIS.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Test.Diagnosis.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Device.EasyUv.Diagnosis
{
    public class EuvDiagnosisValues : DiagnosisBaseValues
    {
        protected override decimal MinWavelength { get; } = 190;
        /// <summary>
        /// True only while the current model compatibility is EUV.
        /// </summary>
        protected override bool IsTableVisible => CurrentModelCompatibility == ModelCompatibility;
        public override EModelCompatibility ModelCompatibility => EModelCompatibility.EUV;
    }
}
