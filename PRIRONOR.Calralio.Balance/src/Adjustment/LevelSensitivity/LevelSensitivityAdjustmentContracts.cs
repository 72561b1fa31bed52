/*
 * Declares the error codes a level-sensitivity adjustment can report, along with the contract
 * callers use to run it, follow its State through property-change notifications and read its
 * outcome.
 */
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.Adjustment.LevelSensitivity
{
    /// <summary>
    /// Values run from None as 0 to Failed as 8, and LevelSensitivityAdjustment assigns every
    /// member except Aborted.
    /// </summary>
    public enum EErrorType
    {
        None,
        TimeOut,        // 1
        Cancel,         // 2
        BuiltinWeightNotSupported, // 3
        AdjustmentNotAvailable,    // 4
        CalibrationAdjustmentLoadError, //5
        Busy,            // 6
        Aborted, // 7
        Failed  // 8
    }

    public interface ILevelSensitivityAdjustment : INotifyPropertyChanged, ISharedExtension
    {
        ExecutorResult Result { get; }

        LevelSensitivityAdjustmentState State { get; set; }

        EErrorType ErrorType();

        Task Execute(CancellationToken cancellationToken);

        string ResultString { get; set; }

        bool HasResult { get; }

        bool ShowMeasurements { get; }

        Weight ReferenceWeight { get; set; }
    }
}
