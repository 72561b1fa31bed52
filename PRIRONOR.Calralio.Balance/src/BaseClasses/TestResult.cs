using System.ComponentModel.DataAnnotations;
using PRIRONOR.Calralio.Balance.Properties;
using CommonText = PRIRONOR.Calralio.Properties.Text;

namespace PRIRONOR.Calralio.Balance.BaseClasses
{
    /// <summary>
    ///     The evaluation of a test.
    /// </summary>
    public enum TestResult
    {
        /// <summary>
        ///     The result is not determined yet
        /// </summary>
        [Display(ResourceType = typeof(CommonText), Name = "NotAvailable")]
        Undetermined,

        /// <summary>
        ///     The result is within the tolerance
        /// </summary>
        [Display(ResourceType = typeof(Text), Name = "WithinTolerance")]
        InTolerance,

        /// <summary>
        ///     The result is outside the tolerance
        /// </summary>
        [Display(ResourceType = typeof(Text), Name = "OutsideTolerance")]
        OutOfTolerance,

        /// <summary>
        ///     The test passed
        /// </summary>
        [Display(ResourceType = typeof(CommonText), Name = "Passed")]
        Passed,

        /// <summary>
        ///     The test failed
        /// </summary>
        [Display(ResourceType = typeof(CommonText), Name = "Failed")]
        Failed,

        /// <summary>
        ///     The test was canceled
        /// </summary>
        [Display(ResourceType = typeof(CommonText), Name = "Canceled")]
        Canceled,

        /// <summary>
        ///     The timeout has occured
        /// </summary>
        [Display(ResourceType = typeof(CommonText), Name = "Timeout")]
        Timeout,
        // Other names the code uses for these values.
        NotRun,
        [Display(ResourceType = typeof(CommonText), Name = "Canceled")] Cancelled = Canceled,
        // The names the Tigris balances (part 032) use.
        NotValid = NotRun + 1, Pretest_Success, Pretest_Failed, Success = Passed
    }
}
