/*
 * Names the two balance connection types, USB as 0 and RS232 as 1, each with display text looked
 * up in CommonBaseClassesText by its resource key.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data {
    using System.ComponentModel.DataAnnotations;
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Properties;
    
    
    public enum EBalanceType {

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "USB")]
        eBalanceType_Usb = 0,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "RS232")]
        eBalanceType_RS232 = 1,
    }
}
