using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.Adjustment.Standard.StandardAdjustment
{
    /// <summary>
    ///     Interface for standard sensitivity adjustment extension.
    /// </summary>
    public interface IStandardAdjustment : INotifyPropertyChanged, ISharedExtension
    {
        /// <summary>
        ///     Execution result
        /// </summary>
        ExecutorResult Result { get; }

        /// <summary>
        ///     Adjustment State.
        /// </summary>
        StandardAdjustmentState State { get; set; }

        /// <summary>
        /// Return the Executor Error reason
        /// </summary>
        EErrorType ErrorType();

        /// <summary>
        /// Execute the Executor
        /// </summary>
        /// <param name="cancellationToken">Cancellation token from PerformStandardAdjustment</param>
        Task Execute(CancellationToken cancellationToken);

        /// <summary>
        ///     Weight value determined by the reference algorithm executor.
        ///     If no reference algorithm executor is available or the reference
        ///     algorithm executor fails, the conventional weight value is returned.
        ///     If this item is updated, a sensitivity adjustment should be
        ///     performed after storing the new setting into the device.
        /// </summary>
        Weight ReferenceWeight { get; set; }
    }
}
