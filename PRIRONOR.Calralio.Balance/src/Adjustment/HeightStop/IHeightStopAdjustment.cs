using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Balance.Adjustment.HeightStop
{
    /// <summary>
    /// Height stop adjustment
    /// </summary>
    public interface IHeightStopAdjustment
    {
        /// <summary>
        /// Gets the upper winch position in mm.
        /// </summary>
        Task<double> GetUpperPositionAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Gets the lower winch position in mm.
        /// </summary>
        Task<double> GetLowerPositionAsync(CancellationToken cancellationToken);
    }
}
