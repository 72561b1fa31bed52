using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;

using PRIRONOR.Calralio.Balance.Adjustment.Standard;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Standard
{
    //Coupling to other extensions by name and reference implementation should be avoided (some exceptions where "unavoidable").
    //Shared interfaces can be defined in Base to allow for inter-extension communication.
    #region Helper Enums

    /// <summary>
    /// Comparison status of weighing system and BestLoad DSM
    /// </summary>
    public enum ErrorState
    {
        NoError,
        NoValidWeight,
        WrongBalanceUnit,
        WrongDsmUnit,
        InstrumentBusy
    }

    /// <summary>
    /// Requests that are started asynchronously.
    /// </summary>
    //Internal requests (start with internal ..) are callbacks of an asynchronously started operation (task).
    //When processing a user interaction, such as CancelCommand, they are triggerd to take respective actions.
    enum AsyncRequest
    {
        None,
        ConfirmSettings,
        ConfirmEmptyPan,
        TakeWeight,
        Undo,
        Finish,
        Reset,
        Repeat
    }

    #endregion

    /// <summary>
    /// The ErrorType method returns the EErrorType from the Sensitivity.Adjustment namespace,
    /// imported through that namespace's using directives.
    /// </summary>
    public interface IStandardAdjustmentBase : INotifyPropertyChanged, ISharedExtension
    {
        StandardAdjustmentState State { get; set; }

        ExecutorResult Result { get; }

        /// <summary>
        /// return the type of an eventual error.
        /// </summary>
        /// <returns></returns>
        EErrorType ErrorType();

        Task Execute(CancellationToken cancellationToken);

        Weight ReferenceWeight { get; set; }
    }
}
