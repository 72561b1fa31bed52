/*
 * Reference material wavelengths, each taking its display name from OsmanthusText through the
 * Display attribute. The implicit values 0, 1 and 2 follow member order.
 */
using System.ComponentModel.DataAnnotations; // Display
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Certification.ReferenceMaterialData
{
    public enum WavelengthEnum
    {
        [Display(ResourceType = typeof(OsmanthusText), Name = nameof(OsmanthusText.WavelengthEnumOneNineEight))]
        OneNineEight,
        [Display(ResourceType = typeof(OsmanthusText), Name = nameof(OsmanthusText.WavelengthEnumTwoTwoZero))]
        TwoTwoZero,
        [Display(ResourceType = typeof(OsmanthusText), Name = nameof(OsmanthusText.WavelengthEnumThreeFourZero))]
        ThreeFourZero,
    }
}
