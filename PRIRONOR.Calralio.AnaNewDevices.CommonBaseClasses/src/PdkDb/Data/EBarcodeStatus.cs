/*
 * Holds a barcode reader's connection state, with NotConnected as 0 so a default-initialized value
 * reads as not connected; display text comes from resource keys.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data {
    using System.ComponentModel.DataAnnotations;
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Properties;
    
    
    public enum EBarcodeStatus {

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "NotConnected")]
        eBarcodeStatus_NotConnected = 0,

        [Display(ResourceType = typeof(CommonBaseClassesText), Name = "Connected")]
        eBarcodeStatus_Connected,
    }
}
