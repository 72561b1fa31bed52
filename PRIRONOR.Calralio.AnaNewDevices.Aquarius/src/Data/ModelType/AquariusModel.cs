/*
 * Lists the device model variants, each with a localized Display key, and None is the default
 * value 0.
 */
using System.ComponentModel.DataAnnotations;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ModelType
{
    public enum AquariusModel
    {
        None,
        [Display(Name = "EvaV1", ResourceType = typeof(Properties.AquariusText))]
        EvaV1,
        [Display(Name = "EvaV3", ResourceType = typeof(Properties.AquariusText))]
        EvaV3
    }
}
