/*
 * Data-bit settings stored as indexes: 7 bits is 0, 8 bits is 1.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data {
    public enum EDataBits {
        
        eDataBits_7 = 0,
        
        eDataBits_8,
    }
}
