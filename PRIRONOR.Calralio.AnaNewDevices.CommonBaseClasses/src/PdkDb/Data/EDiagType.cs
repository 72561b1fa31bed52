/*
 * Lists the diagnosis modes, fixed wavelength or scan, each displayed through a resource key.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data {
    using System.ComponentModel.DataAnnotations;
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Properties;
    
    
    public enum EDiagType {

        /// <summary>
        /// None is -1 so that Fix can sit at 0; a default-initialized value is therefore
        /// eDiagType_Fix, not None.
        /// </summary>
        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "None")]
        eDiagType_None = -1,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "FixWavelength")]
        eDiagType_Fix = 0,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "ScanDiagnosis")]
        eDiagType_Scan,
    }
}
