namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.PumpStirrerManTest.Stirrers
{
    using System.ComponentModel.DataAnnotations;
    using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;

    /// <summary>
    /// Provides possible stirrer types
    /// </summary>
    public enum StirrerTypes
    {
        /// <summary>
        /// Stirrer type not defined
        /// </summary>
        [Display(ResourceType = typeof(DrabeBexText), Name = nameof(DrabeBexText.TypeNotDefined))]
        TypeNotDefined,

        /// <summary>
        /// Stirrer type magnetic stirrer
        /// </summary>
        [Display(ResourceType = typeof(DrabeBexText), Name = nameof(DrabeBexText.MagneticStirrer))]
        MagneticStirrer,

        /// <summary>
        /// Stirrer type compact stirrer
        /// </summary>
        [Display(ResourceType = typeof(DrabeBexText), Name = nameof(DrabeBexText.CompactStirrer))]
        CompactStirrer
    }
}
