using System.ComponentModel.DataAnnotations;

namespace PRIRONOR.Calralio.Balance
{
    /// <summary>
    /// Balance service menu lock enum
    /// </summary>
    public enum ServiceMenuLock
    {
        /// <summary>
        /// Service Menu active
        /// </summary>
        [Display(Name = "Unlocked", ResourceType = typeof(Properties.Text))]
        Unlocked = 0,

        /// <summary>
        /// Service Menu inactive
        /// </summary>
        [Display(Name = "Locked", ResourceType = typeof(Properties.Text))]
        Locked = 1
    }
}
