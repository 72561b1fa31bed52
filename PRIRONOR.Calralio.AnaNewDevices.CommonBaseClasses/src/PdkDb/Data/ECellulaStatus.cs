/*
 * Holds result states for a check, shown through resource keys; the values 0 to 4 match the first
 * five members of EAquariusStatus in name, number and display key.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data {
    using System.ComponentModel.DataAnnotations;
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Properties;
    
    
    public enum ECellulaStatus {

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "Failed")]
        eStatus_Failed = 0,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "Passed")]
        eStatus_Passed,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "Skipped")]
        eStatus_Skipped,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "NoImportFile")]
        eStatus_NoImportFile,

        /// <summary>
        /// NotApplicable is displayed with the short resource key Na, the same key ECuveResult uses
        /// for eCuve_NA.
        /// </summary>
        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "Na")]
        eStatus_NotApplicable,
    }
}
