/*
 * Lists the filter positions for a diagnosis, numbered 0 to 7 plus an automatic choice, each
 * displayed through a numeric resource key.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data {
    using System.ComponentModel.DataAnnotations;
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Properties;
    
    
    public enum EDiagFilterPos {

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "Number0")]
        eDiagFilterPos_0 = 0,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "Number1")]
        eDiagFilterPos_1,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "Number2")]
        eDiagFilterPos_2,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "Number3")]
        eDiagFilterPos_3,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "Number4")]
        eDiagFilterPos_4,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "Number5")]
        eDiagFilterPos_5,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "Number6")]
        eDiagFilterPos_6,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "Number7")]
        eDiagFilterPos_7,

        /// <summary>
        /// The automatic choice takes the next implicit value, 8, and is shown with the key
        /// Number8; unlike EDiagGainDetect, this 8 comes only from ordering, so inserting a member
        /// before it shifts its value.
        /// </summary>
        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "Number8")]
        eDiagFilterPos_auto,
    }
}
