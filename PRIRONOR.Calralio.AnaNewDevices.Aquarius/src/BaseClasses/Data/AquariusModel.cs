/*
 * Device models whose display names are localized from AquariusText.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using System.ComponentModel.DataAnnotations;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data
{
    public enum AquariusModel
    {
        /// <summary>
        /// This is value 0 and so also default(AquariusModel), and it has no Display attribute,
        /// unlike EvaV1 (1) and EvaV3 (2).
        /// </summary>
        None,

        [Display(Name = nameof(AquariusText.EvaV1), ResourceType = typeof(AquariusText))]
        EvaV1,

        [Display(Name = nameof(AquariusText.EvaV3), ResourceType = typeof(AquariusText))]
        EvaV3,
    }
}
