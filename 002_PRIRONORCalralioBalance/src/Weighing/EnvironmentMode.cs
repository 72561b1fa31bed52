using System.ComponentModel.DataAnnotations;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.Balance.Weighing
{
    /// <summary>
    /// Environment modes from very stable to very unstable, plus Automatic.
    /// </summary>
    public enum EnvironmentMode
    {
        [Display(ResourceType = typeof(Text), Name = nameof(Text.VeryStable))]
        VeryStable,
        [Display(ResourceType = typeof(Text), Name = nameof(Text.Stable))]
        Stable,
        [Display(ResourceType = typeof(Text), Name = nameof(Text.Standard))]
        Standard,
        [Display(ResourceType = typeof(Text), Name = nameof(Text.Unstable))]
        Unstable,
        [Display(ResourceType = typeof(Text), Name = nameof(Text.VeryUnstable))]
        VeryUnstable,
        /// <summary>
        /// Automatic is not a point on the stability scale.
        /// </summary>
        [Display(ResourceType = typeof(Text), Name = nameof(Text.Automatic))]
        Automatic,
        // The names the code also uses for these states.
        VeryGood = VeryStable,
        Good = Stable,
        Medium = Standard,
        Bad = Unstable,
        VeryBad = VeryUnstable,
        // The names the SICS balance library (part 030) reads from and writes to the balance.
        Extreme = 6
    }
}
