/*
 * Auto-zero switch, On or Off, each shown through a localized Text name; On is zero, so an unset
 * field reads On, not Off.
 */
using System.ComponentModel.DataAnnotations;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.Balance.Weighing
{
    public enum AutoZero
    {
        [Display(ResourceType = typeof(Text), Name = nameof(Text.On))]
        On,
        [Display(ResourceType = typeof(Text), Name = nameof(Text.Off))]
        Off,
        // The names the Tigris balances (part 032) use.
        [Display(ResourceType = typeof(Text), Name = nameof(Text.On))] Enable = On, [Display(ResourceType = typeof(Text), Name = nameof(Text.Off))] Disable = Off
    }
}
