using System;
using System.ComponentModel.DataAnnotations;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability;
using PRIRONOR.Calralio.Balance.BaseClasses.Test;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ABA
{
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
    /// Settings of the ABA repeatability method and of the device behaviour around it; each value
    /// reaches the balance only on ApplySettings.
    /// </summary>
    public interface IRepeatabilityAbaTestSettings : IRepeatabilityBaseSettings, ITestBaseSettings
    {
        /// <summary>
        /// Specified the 'ABA' repeatability test method
        /// </summary>
        /// <remarks>
        /// This setting is read/write.
        /// The changes will be propagated forward to the balance's repeatability settings once the <see cref="ITestSettings.ApplySettings()"/> is called.
        /// </remarks>
        EMethod MethodSelection { get; set; }

        /// <summary>
        /// Specified the 'auto start' setting.
        /// The auto start setting determines whether a repeatability test should be started automatically (using the weight) or manually on the balance.
        /// This selector controls the behaviour of the device, the PRIRONOR.Lars2.Balance need not to take this value into account.
        /// </summary>
        /// <remarks>
        /// This setting is read/write.
        /// The changes will be propagated forward to the balance's repeatability settings once the <see cref="ITestSettings.ApplySettings()"/> is called.
        /// </remarks>
        EAutoStart AutoStartSelection { get; set; }

        /// <summary>
        /// Specified the 'stabilization time' for a repeatability test.
        /// This time controls how long the balance will wait to evaluate a measurement value to be stable as well as how long the user has to place the weight on the balance.
        /// </summary>
        /// <remarks>
        /// This setting is read/write.
        /// The changes will be propagated forward to the balance's repeatability settings once the<see cref="ITestSettings.ApplySettings()"/> is called.
        /// </remarks>
        Int32 StabilizationTime { get; set; }

        /// <summary>
        ///Specifies the nominal value (weight) for the 'tolerance (ABA)' test.
        /// </summary>
        /// <remarks>
        /// This setting is read/write.
        /// The changes will be propagated forward to the balance's repeatability settings once the<see cref="ITestSettings.ApplySettings()"/> is called.
        /// </remarks>
        Weight ToleranceAba { get; set; }

        /// <summary>
        /// MeasurementUnit and TestWeightD are read-only, so they are derived from the other
        /// settings rather than entered.
        /// </summary>
        decimal TestWeightD { get; }
    }
}
