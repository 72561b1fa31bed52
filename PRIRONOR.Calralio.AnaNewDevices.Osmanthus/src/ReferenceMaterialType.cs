/*
 * Reference material kinds with display names from OsmanthusText. Their resource keys match those
 * OsmanthusTest uses for WavelengthAccuracy, PhotometricAccuracy and Straylight, so both show the
 * same text.
 */
using System.ComponentModel.DataAnnotations; // Display
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Properties; // OsmanthusText

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus
{
    public enum ReferenceMaterialType
    {
        [Display(ResourceType = typeof(OsmanthusText), Name = nameof(OsmanthusText.WavelengthAccuracy))]
        WavelengthAccuracy,
        [Display(ResourceType = typeof(OsmanthusText), Name = nameof(OsmanthusText.PhotometricAccuracy))]
        PhotometricAccuracy,
        [Display(ResourceType = typeof(OsmanthusText), Name = nameof(OsmanthusText.StrayLight))]
        StrayLight,
    }
}
