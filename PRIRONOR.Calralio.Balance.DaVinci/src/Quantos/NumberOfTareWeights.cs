using System.ComponentModel.DataAnnotations;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.Balance.DaVinci.Quantos
{
    /// <summary>
    /// Number of taree weight this bridge device.
    /// </summary>
    public enum NumberOfTareWeights
    {
        /// <summary>
        /// Values equal the count they name, so a cast to int gives the number of tare weights
        /// directly, zero included. Each Display name must match a key in the Text resources or the
        /// selection list shows no label.
        /// </summary>
        [Display(Name = "Zero", ResourceType = typeof(Text))]
        Zero = 0,
        /// <summary>        
        /// EnumSelectionViewModel is a class type and db has a issue with enums.
        /// </summary>
       
        [Display(Name = "One", ResourceType = typeof(Text))]
        One = 1,

        [Display(Name = "Two", ResourceType = typeof(Text))]
        Two = 2,

        [Display(Name = "Three", ResourceType = typeof(Text))]
        Three = 3,

        [Display(Name = "Four", ResourceType = typeof(Text))]
        Four = 4,

        [Display(Name = "Five", ResourceType = typeof(Text))]
        Five = 5,

        [Display(Name = "Six", ResourceType = typeof(Text))]
        Six = 6
    }
}
