/*
 * K factor choices from one to three; each value equals its number, so 0, the enum's default,
 * names no member, and labels come from Text resource properties.
 */
using System.ComponentModel.DataAnnotations;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.Balance.DaVinci.Quantos
{
    /// <summary>
    /// 'K' factor for EnumSelectionViewModel for Quantos LinearityAdjustmentActivity.
    /// </summary>
    public enum KFactor
    {
        [Display(Name = "One", ResourceType = typeof(Text))]
        One = 1,

        [Display(Name = "Two", ResourceType = typeof(Text))]
        Two = 2,

        [Display(Name = "Three", ResourceType = typeof(Text))]
        Three = 3
    }
}
