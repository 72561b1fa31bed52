using System.ComponentModel.DataAnnotations;
using PRIRONOR.Calralio.Balance.DaVinci.Properties;

namespace PRIRONOR.Calralio.Balance.DaVinci.Quantos
{
    /// <summary>
    /// Two states for ionizer is WithIonzer or WithoutIonizer.
    /// </summary>
    public enum Ionizer
    {
        /// <summary>
        /// Display names are looked up in DaVinciText, not in the shared Text resources the other
        /// Quantos enums use, so the key must exist there.
        /// </summary>
        [Display(Name = "WithoutIonizer", ResourceType = typeof(DaVinciText))]
        WithoutIonizer = 0,

        [Display(Name = "WithIonizer", ResourceType = typeof(DaVinciText))]
        WithIonizer = 1
    }
}
