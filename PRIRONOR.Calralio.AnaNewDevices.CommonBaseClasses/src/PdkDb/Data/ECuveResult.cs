/*
 * Holds a Cuve result from 0 to 4, with eCuve_None as 0, so an unset value reads as no result
 * rather than passed or failed.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data {
    using System.ComponentModel.DataAnnotations;
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Properties;
    
    
    public enum ECuveResult {
        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "None")]
        eCuve_None = 0,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "Passed")]
        eCuve_Passed,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "Failed")]
        eCuve_Failed,

        /// <summary>
        /// The member is spelled Canceled, but the display lookup uses the resource key Cancelled.
        /// </summary>
        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "Cancelled")]
        eCuve_Canceled,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "Na")]
        eCuve_NA,
    }
}
