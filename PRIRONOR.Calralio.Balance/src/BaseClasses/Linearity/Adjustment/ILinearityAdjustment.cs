using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Test;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Adjustment
{
    /// <summary>
    ///     Interface for linearity adjustment executor extension.
    /// </summary>
    public interface ILinearityAdjustment : ISharedExtension, INotifyPropertyChanged
    {
        /// <summary>
        ///     Execution result
        /// </summary>
        ExecutorResult ExecutorResult { get; }

        /// <summary>
        ///     Adjustment State.
        /// </summary>
        LinearityState State { get; }

        /// <summary>
        ///     The weight (range) to take measurements from
        /// </summary>
        Weight TestWeight { get; }

        /// <summary>
        ///     Perform the linearity adjustment using the given method.
        /// </summary>
        Task Execute(LinearityMethod linearityMethod, CancellationToken cancellationToken);
    }
}
