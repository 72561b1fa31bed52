/*
 * Operations on calibration orders: listing new and pending orders, transferring an order or its
 * results, exporting an order to a file, importing results from a file and deleting. Transfers and
 * file operations are asynchronous and cancellable.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Checkweigher.Calibration
{
    public interface ICalibrationManager : ISharedExtension
    {
        void Initialize();
        IEnumerable<Calibration> GetNewOrders();
        IEnumerable<Calibration> GetPendingOrders();
        Task TransferOrder(Calibration calibration, CancellationToken cancellationToken);
        Task TransferResults(Calibration calibration, CancellationToken cancellationToken);
        Task ExportOrder(Calibration calibration, string file, CancellationToken cancellationToken);
        Task ImportResults(Calibration calibration, string file, CancellationToken cancellationToken);
        void Delete(Calibration calibration);
        Task CreateFakeOrder();
    }
}
