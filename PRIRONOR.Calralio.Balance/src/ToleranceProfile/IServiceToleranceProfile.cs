/*
 * The service tolerance profile: read-only flags for modification and readability block, and its
 * weighing setting.
 */
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.ToleranceProfile
{
    public interface IServiceToleranceProfile 
    {
        bool IsModified { get; }
        bool IsReadabilityBlocked { get; }

        WeighingSetting WeighingSetting { get; }
    }
}
