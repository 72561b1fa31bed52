using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ABA
{
    using PRIRONOR.Calralio.Balance.BaseClasses.Test;
    using PRIRONOR.Calralio.Balance.DataModel;
    using PRIRONOR.Calralio.Balance.Weighing;

    /// <summary>
    /// The Display attributes resolve these names as resource keys in Properties.Text, so renaming
    /// a member leaves its label unchanged, but renaming the key string breaks the lookup.
    /// </summary>
    public enum EMethod
    {
        [Display(ResourceType = typeof(Properties.Text), Name = "ABA")]
        Aba,
        [Display(ResourceType = typeof(Properties.Text), Name = "Combined")]
        Combined
    }

    /// <summary>
    /// IRepeatabilityAbaTestSettings Interface
    /// </summary>
    public interface IRepeatabilityAbaTestSettings : INotifyPropertyChanged, ITestBaseSettings
    {
        /// <summary>
        /// The ABA or combined method chosen here decides which of Tolerance and ToleranceAba
        /// applies to the result.
        /// </summary>
        EMethod MethodSelection { get; set; }
        EAutoStart AutoStartSelection { get; set; }
        int StabilizationTime { get; set; }
        Weight TestWeight { get; set; }
        Weight Tolerance { get; set; }
        Weight ToleranceAba { get; set; }

        /// <summary>
        /// MeasurementUnit and TestWeightD are read-only, so they are derived from the other
        /// settings rather than entered.
        /// </summary>
        Unit MeasurementUnit { get; }
        decimal TestWeightD { get; }
        string Remarks { get; set; }
        /// <summary>
        /// HasModifications reports edits that have not been accepted yet, so the UI can warn
        /// before it discards them.
        /// </summary>
        bool HasModifications { get; }
    }

}
