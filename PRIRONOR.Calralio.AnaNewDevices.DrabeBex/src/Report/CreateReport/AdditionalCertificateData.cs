namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Report.CreateReport
{
    using System.ComponentModel.DataAnnotations;
    using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;
    using PRIRONOR.Calralio.Balance.Properties;
    using PRIRONOR.Calralio.WorkflowBase.Properties;

    /// <summary>
    /// Additional certificate data
    /// </summary>
    public enum AdditionalCertificateData
    {
        /// <summary>
        /// Software version
        /// </summary>
        [Display(ResourceType = typeof(Text), Name = nameof(Text.SoftwareVersion))]
        SoftwareVersion,

        /// <summary>
        /// The Hardware version
        /// </summary>
        [Display(ResourceType = typeof(Text), Name = nameof(Text.HardwareVersion))]
        HardwareVersion,

        /// <summary>
        /// Indicates the type of rack mounted.
        /// </summary>
        [Display(ResourceType = typeof(DrabeBexText), Name = nameof(DrabeBexText.RackType))]
        RackType,

        /// <summary>
        /// Indicates the operating hours of the device.
        /// </summary>
        [Display(ResourceType = typeof(DrabeBexText), Name = nameof(DrabeBexText.OperatingHours))]
        OperatingHours,

        /// <summary>
        /// Shows whether all the initially mounted device parts have been registered by the system or not.
        /// </summary>
        [Display(ResourceType = typeof(DrabeBexText), Name = nameof(DrabeBexText.AllRequiredPartsDetected))]
        RequiredPartsDetected,

        /// <summary>
        /// Information about date of last service
        /// </summary>
        [Display(ResourceType = typeof(Text), Name = nameof(Text.LastServiceDate))]
        LastServiceDate,

        /// <summary>
        /// Information about date of next service
        /// </summary>
        [Display(ResourceType = typeof(WorkflowBaseText), Name = nameof(WorkflowBaseText.NextServiceDate))]
        NextServiceDate,

        /// <summary>
        /// The type of the device
        /// </summary>
        [Display(ResourceType = typeof(Text), Name = nameof(Text.Type))]
        Type,

        /// <summary>
        /// The serial number of the device
        /// </summary>
        [Display(ResourceType = typeof(PRIRONOR.Calralio.Properties.Text), Name = nameof(PRIRONOR.Calralio.Properties.Text.SerialNumber))]
        SerialNumber,

        /// <summary>
        /// Instruent software version
        /// </summary>
        [Display(ResourceType = typeof(DrabeBexText), Name = nameof(DrabeBexText.SWVersionInstrument))]
        InstrumentSoftwareVersion,

        /// <summary>
        /// Remarks
        /// </summary>
        [Display(ResourceType = typeof(WorkflowBaseText), Name = nameof(WorkflowBaseText.RemarksTitle))]
        Remarks
    }
}
