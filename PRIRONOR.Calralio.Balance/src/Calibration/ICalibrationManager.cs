/*
 * Manages calibrations. It loads them into a read-only observable collection, creates a new one
 * synchronously, and saves or deletes a single calibration asynchronously with cancellation.
 */
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Balance.Calibration
{
    public interface ICalibrationManager
    {
        ReadOnlyObservableCollection<ICalibration> Calibrations { get; }
        Task LoadCalibrations(CancellationToken cancellationToken);
        ICalibration CreateNewCalibration();
        Task SaveCalibrationAsync(ICalibration calibration, CancellationToken cancellationToken);
        Task DeleteCalibrationAsync(ICalibration calibration, CancellationToken cancellationToken);
    }


}
