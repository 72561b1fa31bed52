/*
 * Expansion factor of one, two or three standard deviations, each displayed through the Text
 * resource OneSd, TwoSd or ThreeSd.
 */
using System.ComponentModel.DataAnnotations;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.Balance.MinWeigh
{
    public enum ExpansionFactor
    {
        /// <summary>
        /// Values count from zero, so casting OneS to int gives 0, not the factor 1; ThreeS
        /// likewise gives 2.
        /// </summary>
        [Display(ResourceType = typeof(Text), Name = nameof(Text.OneSd))]
        OneS,
        [Display(ResourceType = typeof(Text), Name = nameof(Text.TwoSd))]
        TwoS,
        [Display(ResourceType = typeof(Text), Name = nameof(Text.ThreeSd))]
        ThreeS,
        // The names the Tigris balances (part 032) use.
        [Display(ResourceType = typeof(Text), Name = nameof(Text.OneSd))] K1 = OneS, [Display(ResourceType = typeof(Text), Name = nameof(Text.TwoSd))] K2 = TwoS, [Display(ResourceType = typeof(Text), Name = nameof(Text.ThreeSd))] K3 = ThreeS
    }
}
