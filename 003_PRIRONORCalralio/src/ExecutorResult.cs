using System.ComponentModel.DataAnnotations;

namespace PRIRONOR.Calralio
{
    /// <summary>
    /// Explicit values fix the numeric meaning of each result; display names come from the Text
    /// resources.
    /// </summary>
    public enum ExecutorResult
    {
        [Display(ResourceType = typeof(Properties.Text), Name = "NotAvailable")]
        NotAvailable = 0,
        [Display(ResourceType = typeof(Properties.Text), Name = "Passed")]
        Passed = 1,
        [Display(ResourceType = typeof(Properties.Text), Name = "Failed")]
        Failed = 2,
        [Display(ResourceType = typeof(Properties.Text), Name = "Timeout")]
        Timeout = 3,
        [Display(ResourceType = typeof(Properties.Text), Name = "Canceled")]
        Canceled = 4,
        [Display(ResourceType = typeof(Properties.Text), Name = "Attention")]
        Attention = 5,
        [Display(ResourceType = typeof(Properties.Text), Name = "NoInfo")]
        NoInfo = 6,
    }
}
