/*
 * Device model choices; None comes first, so it is zero and the default. Unlike EasyUv and
 * EasyVis, it has no Display attribute.
 */
using System.ComponentModel.DataAnnotations; // Display
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Properties; // OsmanthusText

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Data
{
    public enum UvVisModelList
    {
        None,
        [Display(ResourceType = typeof(OsmanthusText), Name = nameof(OsmanthusText.EasyUv))]
        EasyUv,
        [Display(ResourceType = typeof(OsmanthusText), Name = nameof(OsmanthusText.EasyVis))]
        EasyVis
    }
}
