/*
 * Defines three expansion factor choices whose display names are looked up in the Text resource
 * class.
 */
using System.ComponentModel.DataAnnotations;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.LoadMinWeigh
{
    /// <summary>
    /// Explicit values 0 to 2 fix each member's stored integer regardless of declaration order.
    /// </summary>
    public enum ExpansionFactor
    {
        [Display(ResourceType = typeof(PRIRONOR.Calralio.Balance.Properties.Text), Name = "OneS")]
        OneS = 0,

        [Display(ResourceType = typeof(PRIRONOR.Calralio.Balance.Properties.Text), Name = "TwoS")]
        TwoS = 1,

        [Display(ResourceType = typeof(PRIRONOR.Calralio.Balance.Properties.Text), Name = "ThreeS")]
        ThreeS = 2
    }
}
