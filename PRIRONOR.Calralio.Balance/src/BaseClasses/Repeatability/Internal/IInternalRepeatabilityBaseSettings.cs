/*
 * Defines the enums and the settings contract for internal-weight repeatability tests. The
 * interface also inherits ITestBaseSettings, so every implementation must supply GetIntFromString
 * as well. Besides that, it exposes a settable weight selection, value-release mode, stabilization
 * time, remarks and weight count, and a read-only decimal TestWeightD.
 */
using System.ComponentModel.DataAnnotations;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.Internal
{
    using PRIRONOR.Calralio.Balance.BaseClasses.Test;

    public enum EInternalWeightsSelection
    {
        /// <summary>
        /// Inside the enum, nameof(Weight1) names the member itself, so the resource key is just
        /// the member name, and a key missing from Properties.Text is not caught at compile time.
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = nameof(Weight1))]
        Weight1,

        [Display(ResourceType = typeof(Properties.Text), Name = nameof(Weight2))]
        Weight2,

        [Display(ResourceType = typeof(Properties.Text), Name = nameof(WeightBoth))]
        WeightBoth
    }

    public enum EValueRelease
    {
        [Display(ResourceType = typeof(Properties.Text), Name = nameof(Stable))]
        Stable,

        [Display(ResourceType = typeof(Properties.Text), Name = nameof(Fixed))]
        Fixed,
        // Other names the code uses for these values: the reading released on stability.
        [Display(ResourceType = typeof(Properties.Text), Name = nameof(Stable))] Accepted = Stable,
        [Display(ResourceType = typeof(Properties.Text), Name = nameof(Stable))] Automatic = Stable
    }

    /// <summary>
    /// IInternalRepeatabilityBaseSettings Interface
    /// </summary>
    public interface IInternalRepeatabilityBaseSettings : IRepeatabilityBaseSettings, ITestBaseSettings
    {
        EInternalWeightsSelection InternalWeightsSelection { get; set; }

        EValueRelease ValueRelease { get; set; }

        int StabilizationTime { get; set; }

        string SettingsRemarks { get; set; }

        int NumberOfBalanceInternalWeights { get; set; }

        decimal TestWeightD { get; }
    }
}
