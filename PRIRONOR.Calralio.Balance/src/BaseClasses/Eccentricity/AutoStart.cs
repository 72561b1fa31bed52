using System.ComponentModel.DataAnnotations;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity
{
    /// <summary>
    ///     Eccentricity autostart service list.
    /// </summary>
    public enum AutoStart
    {
        /// <summary>
        /// Autostart function is not activated
        /// </summary>
        [Display(ResourceType = typeof(Text), Name = "Inactive")]
        Inactive,

        /// <summary>
        /// Autostart function is activated
        /// </summary>
        [Display(ResourceType = typeof(Text), Name = "Active")]
        Active,
        // The names the Tigris balances (part 032) use.
        [Display(ResourceType = typeof(Text), Name = "Inactive")] No = Inactive, [Display(ResourceType = typeof(Text), Name = "Active")] YesDefaultPanLocation = Active
    }
}
