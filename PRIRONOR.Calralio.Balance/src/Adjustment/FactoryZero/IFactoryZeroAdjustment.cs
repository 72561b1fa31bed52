using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Balance.Adjustment.FactoryZero
{
    /// <summary>
    /// Factory zero adjustment
    /// </summary>
    public interface IFactoryZeroAdjustment: INotifyPropertyChanged, ISharedExtension
    {
        /// <summary>
        /// Executes the adjustment asynchronoulsly
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        Task Execute(CancellationToken cancellationToken);

        /// <summary>
        /// Gets the result of the adjustment
        /// </summary>
        ExecutorResult Result { get; }

        /// <summary>
        /// Gets and sets the state of the adjustment
        /// </summary>
        FactoryZeroAdjustmentState State { get; set; }

        /// <summary>
        /// Gets the type of the error.
        /// </summary>
        EErrorType ErrorType();

        /// <summary>
        /// Brings the balance into the mode this adjustment needs before it runs. State can move
        /// through SwitchingMode and AwaitingApprovedModeSwitch while this call waits, so callers
        /// watching State should expect those values here.
        /// </summary>
        Task EnsureModeAsync(CancellationToken cancellationToken);
    }
}
