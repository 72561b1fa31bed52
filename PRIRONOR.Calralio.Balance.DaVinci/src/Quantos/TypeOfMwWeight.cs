using System.ComponentModel.DataAnnotations;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.Balance.DaVinci.Quantos
{
    /// <summary>
    /// Type of the Minimum Weigh Weight defines the corresponding Support.
    /// </summary>
    public enum TypeOfMwWeight
    {
        /// <summary>
        /// Values are milligrams, so casting to int gives the weight; the labels name the number
        /// only, without the unit.
        /// </summary>
        [Display(Name = "Eight", ResourceType = typeof(Text))]
        EightMg = 8,

        [Display(Name = "Thousand", ResourceType = typeof(Text))]
        ThousandMg = 1000,
    }
}
