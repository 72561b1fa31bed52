using System.ComponentModel.DataAnnotations;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.Balance.DaVinci.Quantos
{
    /// <summary>
    /// Two states for TypeOfAutoStart is Inactive or Active.
    /// </summary>
    public enum TypeOfAutoStart
    {
        /// <summary>
        /// Auto start not possible.
        /// </summary>
        [Display(Name = "Inactive", ResourceType = typeof(Text))]
        Inactive = 0,
        /// <summary>
        /// Auto start possible.
        /// </summary>
        [Display(Name = "Active", ResourceType = typeof(Text))]
        Active = 1,
        // Other names the code uses for these values.
        [Display(Name = "Inactive", ResourceType = typeof(Text))] Manual = Inactive
    }
}
