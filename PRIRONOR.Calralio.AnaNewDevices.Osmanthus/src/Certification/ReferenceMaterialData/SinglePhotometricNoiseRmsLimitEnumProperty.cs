/*
 * Enum property wrapper for the photometric noise RMS limit that adds nothing to its base
 * behaviour.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Certification.ReferenceMaterialData
{
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;

    public class SinglePhotometricNoiseRmsLimitEnumProperty : SingleEnumBaseProperty
    {
        public SinglePhotometricNoiseRmsLimitEnumProperty(EnumBaseProperty property) : base(property)
        {
        }
    }
}
