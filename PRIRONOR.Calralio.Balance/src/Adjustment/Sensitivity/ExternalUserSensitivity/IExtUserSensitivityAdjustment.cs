using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.ExternalUserSensitivity
{
    /// <summary>
    /// Interface for External User Sensitivity adjustment extension.
    /// </summary>
    public interface IExtUserSensitivityAdjustment : ISensitivityAdjustmentBase, ISharedExtension
    {
        /// <summary>
        /// Gets the weight used for the adjustment.
        /// </summary>
        Task<Weight> GetAdjustmentWeightAsync(CancellationToken cancellationToken);
    }
}
