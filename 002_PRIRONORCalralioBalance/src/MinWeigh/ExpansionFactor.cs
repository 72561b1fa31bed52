using System.ComponentModel.DataAnnotations;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.Balance.MinWeigh
{
    /// <summary>
    /// Expansion factor for the minimum weight, as one, two or three standard deviations.
    /// </summary>
    public enum ExpansionFactor
    {
        [Display(ResourceType = typeof(Text), Name = nameof(Text.OneSd))]
        OneS,
        [Display(ResourceType = typeof(Text), Name = nameof(Text.TwoSd))]
        TwoS,
        [Display(ResourceType = typeof(Text), Name = nameof(Text.ThreeSd))]
        ThreeS,
    }
}
