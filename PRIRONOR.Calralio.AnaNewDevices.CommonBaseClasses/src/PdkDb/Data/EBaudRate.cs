/*
 * Baud rates are stored as indexes 0 to 8, not as rates: eBaudRate_9600 has value 3 and
 * eBaudRate_125000 has 8.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data {
    public enum EBaudRate {
        
        eBaudRate_1200 = 0,
        
        eBaudRate_2400,
        
        eBaudRate_4800,
        
        eBaudRate_9600,
        
        eBaudRate_19200,
        
        eBaudRate_38400,
        
        eBaudRate_57600,
        
        eBaudRate_115200,

        eBaudRate_125000,
    }
}
