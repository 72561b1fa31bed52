using PRIRONOR.Calralio.Balance.Properties;
using System.ComponentModel.DataAnnotations;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ABA
{
    /// <summary>
    ///     Repeatability autostart service list.
    /// </summary>
    public enum EAutoStart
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
        Automatic = Active
    }
}
