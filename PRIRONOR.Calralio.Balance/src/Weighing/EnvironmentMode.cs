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
        [Display(ResourceType = typeof(Text), Name = nameof(Text.VeryStable))] VeryGood = VeryStable,
        [Display(ResourceType = typeof(Text), Name = nameof(Text.Stable))] Good = Stable,
        [Display(ResourceType = typeof(Text), Name = nameof(Text.Standard))] Medium = Standard,
        [Display(ResourceType = typeof(Text), Name = nameof(Text.Unstable))] Bad = Unstable,
        [Display(ResourceType = typeof(Text), Name = nameof(Text.VeryUnstable))] VeryBad = VeryUnstable,
        // The names the SICS balance library (part 030) reads from and writes to the balance ("M02" 5, bit 5 of "XP0371").
        [Display(ResourceType = typeof(Text), Name = nameof(Text.Automatic))] Extreme = Automatic,
        // The names the Tigris balances (part 032) use.
        Economic, Fast, Moisture, NonRespecting, Normal, Sensitive, Unspecified, Vibrating,
        // The names the laboratory balances (part 007) use.
        [Display(ResourceType = typeof(Text), Name = nameof(Text.VeryStable))] AntiDraft = VeryStable, [Display(ResourceType = typeof(Text), Name = nameof(Text.Stable))] Quiet = Stable, Reserved = Vibrating + 1,
        // The names the OEM balances (part 028) use.
        Manual = Reserved + 1, Challenging, Coarse, Filling, Invalid, Weighing, IndustrialWeighingOrFilling, HighAccuracy, SortWeighing,
        // The names the moisture analyzers (part 027) use.
        Off = SortWeighing + 1, Dynamic,
        // The names the MarcoPolo balances (part 026) use; a Juno's service profile offers Fine and Remote as bits 4 and 5 of "XP0371" ("M02" 4 and 5).
        Slow = Dynamic + 1, Faster, Vibration,
        [Display(ResourceType = typeof(Text), Name = nameof(Text.VeryUnstable))] Fine = VeryUnstable, [Display(ResourceType = typeof(Text), Name = nameof(Text.Automatic))] Remote = Automatic
    }
}
