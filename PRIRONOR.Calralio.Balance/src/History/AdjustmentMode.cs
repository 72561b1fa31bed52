/*
 * Adjustment mode, Service or User, each displayed through its localized Text resource via the
 * Display attribute.
 */
using System.ComponentModel.DataAnnotations;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.Balance.History
{
    public enum AdjustmentMode
    {
        [Display(ResourceType = typeof(Text), Name = nameof(Text.Service))]
        Service,
        [Display(ResourceType = typeof(Text), Name = nameof(Text.User))]
        User
    }
}
