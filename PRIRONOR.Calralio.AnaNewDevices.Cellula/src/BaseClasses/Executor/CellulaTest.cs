/*
 * Lists the tests a Cellula executor can run. Each member has a fixed integer value and a Display
 * attribute whose Name is a key into the CellulaText resources, so the shown text comes from that
 * resource class and not from the member name. Values 0 to 5 are the six concentration tests and
 * values 6 to 16 are the other device checks.
 */
using System.ComponentModel.DataAnnotations;
using PRIRONOR.Calralio.AnaNewDevices.Cellula.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.BaseClasses.Executor
{
    public enum CellulaTest
    {
        /// <summary>
        /// The explicit numbers keep each member's value stable if members are moved or new ones
        /// are added in between.
        /// </summary>
        [Display(ResourceType = typeof(CellulaText), Name = "Concentration_1")]
        Concentration_1_Test = 0,

        [Display(ResourceType = typeof(CellulaText), Name = "Concentration_2")]
        Concentration_2_Test = 1,

        [Display(ResourceType = typeof(CellulaText), Name = "Concentration_3")]
        Concentration_3_Test = 2,

        [Display(ResourceType = typeof(CellulaText), Name = "Concentration_4")]
        Concentration_4_Test = 3,

        [Display(ResourceType = typeof(CellulaText), Name = "Concentration_5")]
        Concentration_5_Test = 4,

        [Display(ResourceType = typeof(CellulaText), Name = "Concentration_6")]
        Concentration_6_Test = 5,

        /// <summary>
        /// From this value on, members are checks of single device parts instead of concentration
        /// runs.
        /// </summary>
        [Display(ResourceType = typeof(CellulaText), Name = "UsbCPort")]
        UsbCPortCheck = 6,

        [Display(ResourceType = typeof(CellulaText), Name = "WifiModule")]
        WiFiModuleCheck = 7,

        [Display(ResourceType = typeof(CellulaText), Name = "RfidReadWrite")]
        RfidReaderCheck = 8,

        [Display(ResourceType = typeof(CellulaText), Name = "AdapterDetection")]
        AdapterDetectionCheck = 9,

        [Display(ResourceType = typeof(CellulaText), Name = "SampleCarrierDetection")]
        SampleCarrierDetection = 10,

        [Display(ResourceType = typeof(CellulaText), Name = "MicroscopeSensorCleanliness")]
        MicroscopeSensorCleanlinessCheck = 11,

        [Display(ResourceType = typeof(CellulaText), Name = "BatteryStateReadout")]
        BatteryStateReadout = 12,

        [Display(ResourceType = typeof(CellulaText), Name = "FanCheck")]
        FanCheck = 13,

        [Display(ResourceType = typeof(CellulaText), Name = "MemoryAvailability")]
        MemoryAvailabilityCheck = 14,

        [Display(ResourceType = typeof(CellulaText), Name = "MicroscopeSensorCheck")]
        MicroscopeSensorCheck = 15,

        [Display(ResourceType = typeof(CellulaText), Name = "LightSourceCheck")]
        LightSourceCheck = 16,
    }
}
