namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.PumpStirrerManTest.Pumps
{
    using System.ComponentModel.DataAnnotations;
    using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;

    /// <summary>
    /// Provides possible pump types
    /// </summary>
    public enum PumpTypes
    {
        /// <summary>
        /// Pump type not defined
        /// </summary>
        [Display(ResourceType = typeof(DrabeBexText), Name = nameof(DrabeBexText.TypeNotDefined))]
        TypeNotDefined,

        /// <summary>
        /// Pump type SD660
        /// </summary>
        [Display(ResourceType = typeof(DrabeBexText), Name = nameof(DrabeBexText.SD660))]
        SD660,

        /// <summary>
        /// Pump type SP280
        /// </summary>
        [Display(ResourceType = typeof(DrabeBexText), Name = nameof(DrabeBexText.SP280))]
        SP280,

        /// <summary>
        /// Pump type SPR200
        /// </summary>
        [Display(ResourceType = typeof(DrabeBexText), Name = nameof(DrabeBexText.SPR200))]
        SPR200
    }
}
