/*
 * Lists gain detection settings 0 to 6 plus an automatic option, with display text taken from
 * numeric resource keys.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data {
    using System.ComponentModel.DataAnnotations;
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Properties;
    
    
    public enum EDiagGainDetect {

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "Number0")]
        eDiagGainDetect_0 = 0,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "Number1")]
        eDiagGainDetect_1,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "Number2")]
        eDiagGainDetect_2,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "Number3")]
        eDiagGainDetect_3,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "Number4")]
        eDiagGainDetect_4,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "Number5")]
        eDiagGainDetect_5,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "Number6")]
        eDiagGainDetect_6,

        /// <summary>
        /// The automatic option is pinned to 8, leaving 7 unused, and is shown with the key
        /// Number8Auto; the explicit value keeps it at 8 even if the members above it change.
        /// </summary>
        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "Number8Auto")]
        eDiagGainDetect_auto = 8,
    }
}
