using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Properties;
using System.ComponentModel.DataAnnotations;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Certification.TestEquipmentData
{
    /// <summary>
    /// Types of test equipments
    /// </summary>
    public enum TestEquipmentType
    {
        /// <summary>
        /// Digital Voltmeter
        /// </summary>
        [Display(Name = nameof(AnaSevenText.DigitalVoltmeter), ResourceType = typeof(AnaSevenText))]
        DigitalVoltmeter,

        /// <summary>
        /// Meter Calibration Kit
        /// </summary>
        [Display(Name = nameof(AnaSevenText.MeterCalibrationKit), ResourceType = typeof(AnaSevenText))]
        MeterCalibrationKit,

        /// <summary>
        /// Calibration Kit Conductivity
        /// </summary>
        [Display(Name = nameof(AnaSevenText.ConductivityCalibrationKit), ResourceType = typeof(AnaSevenText))]
        CalibrationKitConductivity
    }
}
