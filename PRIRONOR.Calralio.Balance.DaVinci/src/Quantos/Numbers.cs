/*
 * Selectable counts from two to ten; each member's integer value is the number it names, so
 * (int)Numbers.Five gives 5.
 */
using System.ComponentModel.DataAnnotations;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.Balance.DaVinci.Quantos
{
    /// <summary>
    /// Numbers from 2 to 10 for EnumSelectionViewModel for Minimum Weigh Calibration.
    /// </summary>
    public enum Numbers
    {
        /// <summary>
        /// Values start at 2, so default(Numbers) is 0 and matches no member, and labels come from
        /// the Text property named in each Display attribute.
        /// </summary>
        [Display(Name = "Two", ResourceType = typeof(Text))]
        Two = 2,

        [Display(Name = "Three", ResourceType = typeof(Text))]
        Three = 3,

        [Display(Name = "Four", ResourceType = typeof(Text))]
        Four = 4,

        [Display(Name = "Five", ResourceType = typeof(Text))]
        Five = 5,

        [Display(Name = "Six", ResourceType = typeof(Text))]
        Six = 6,

        [Display(Name = "Seven", ResourceType = typeof(Text))]
        Seven = 7,

        [Display(Name = "Eight", ResourceType = typeof(Text))]
        Eight = 8,

        [Display(Name = "Nine", ResourceType = typeof(Text))]
        Nine = 9,

        [Display(Name = "Ten", ResourceType = typeof(Text))]
        Ten = 10
    }
}
