/*
 * Read-only settings for internal-weight ABA repeatability tests, adding the internal-weight
 * choice and the balance's internal-weight count to the ABA settings.
 */
namespace PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ABA.Internal
{
    using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.Internal;

    /// <summary>
    /// IInternalRepeatabilityAbaTestSettings Interface
    /// </summary>
    public interface IInternalRepeatabilityAbaTestSettings : IRepeatabilityAbaTestSettings
    {
        EInternalWeightsSelection InternalWeightsSelection { get; }

        int NumberOfBalanceInternalWeights { get; }
    }

}
