using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Checkweigher.Calibration
{
    /// <summary>
    /// Keeps the MiraCal orders of the connected checkweigher in the program's DSM folder: new orders in MiraCal\,
    /// transferred ones in MiraCal\Pending\ until their results are in MiraCal\Results\, where MiraCal takes them.
    /// Online, orders and results go through the checkweigher's file store, to and from its MiraCal folder.
    /// </summary>
    public class CalibrationManager : ICalibrationManager
    {
        private const string DeviceFolder = "MiraCal";

        private readonly ICore _core;
        private readonly IRemoteFileStore _remoteFileStore;
        private readonly string _newFolder = Path.Combine(DsmFolders.Lars, "MiraCal");
        private readonly string _pendingFolder = Path.Combine(DsmFolders.Lars, "MiraCal", "Pending");
        private readonly string _resultFolder = Path.Combine(DsmFolders.Lars, "MiraCal", "Results");

        public CalibrationManager(ICore core)
        {
            _core = core;
            _remoteFileStore = new RemoteFileStore(core);
        }

        private CheckweigherConnection Connection => (CheckweigherConnection)_core.Connection;

        public void Initialize()
        {
            Directory.CreateDirectory(_pendingFolder);
            Directory.CreateDirectory(_resultFolder);
        }

        public IEnumerable<Calibration> GetNewOrders() => Orders(_newFolder);

        public IEnumerable<Calibration> GetPendingOrders() => Orders(_pendingFolder);

        /// <summary>
        /// The orders of a folder for the loaded device, oldest file first.
        /// </summary>
        private IEnumerable<Calibration> Orders(string folder)
        {
            return new DirectoryInfo(folder).GetFiles("*.xml").OrderBy(file => file.LastWriteTime)
                .Select(file => new Calibration(file.FullName))
                .Where(calibration => calibration.Order.SerialNumber == _core.Context.DsmDevice.SerialNumber)
                .ToList();
        }

        /// <summary>
        /// Puts the order into the checkweigher's file store and hands it to the checkweigher, which answers with
        /// the path its result will have; without it the checkweigher has refused the order.
        /// </summary>
        public async Task TransferOrder(Calibration calibration, CancellationToken cancellationToken)
        {
            string orderPath = Path.Combine(DeviceFolder, calibration.Order.FileName);
            await _remoteFileStore.UploadFileAsync(calibration.File, orderPath, cancellationToken);

            var response = await Connection.SendMiracalOrderAsync(orderPath, cancellationToken);
            if (response.ResponseData == null || !response.ResponseData.ContainsKey("resultPath"))
            {
                throw new RemoteFileStoreException(orderPath);
            }

            MoveTo(calibration, _pendingFolder);
        }

        /// <summary>
        /// Fetches the order's result from the checkweigher and confirms it there. A checkweigher that has no result
        /// yet gives InvalidOperationException.
        /// </summary>
        public async Task TransferResults(Calibration calibration, CancellationToken cancellationToken)
        {
            var response = await Connection.GetMiracalResult(Path.Combine(DeviceFolder, calibration.Order.FileName), cancellationToken);
            string resultPath;
            if (response.ResponseData == null || !response.ResponseData.TryGetValue("resultPath", out resultPath))
            {
                throw new InvalidOperationException();
            }

            await _remoteFileStore.DownloadFileAsync(resultPath, Path.Combine(_resultFolder, Path.GetFileName(resultPath)), cancellationToken);

            await Connection.ConfirmMiracalResultAsync(resultPath, cancellationToken);
            Delete(calibration);
        }

        public Task ExportOrder(Calibration calibration, string file, CancellationToken cancellationToken)
        {
            File.Copy(calibration.File, file, true);
            MoveTo(calibration, _pendingFolder);
            return Task.FromResult(0);
        }

        public Task ImportResults(Calibration calibration, string file, CancellationToken cancellationToken)
        {
            File.Copy(file, Path.Combine(_resultFolder, Path.GetFileName(file)), true);
            Delete(calibration);
            return Task.FromResult(0);
        }

        /// <summary>
        /// Deletes the order wherever it is now.
        /// </summary>
        public void Delete(Calibration calibration)
        {
            File.Delete(Path.Combine(_newFolder, calibration.Order.FileName));
            File.Delete(Path.Combine(_pendingFolder, calibration.Order.FileName));
        }

        /// <summary>
        /// Lets the checkweigher write a test order and takes it as a new order.
        /// </summary>
        public async Task CreateFakeOrder()
        {
            string orderPath = await Connection.CreateTestMiracalOrderAsync(CancellationToken.None);
            await _remoteFileStore.DownloadFileAsync(orderPath, Path.Combine(_newFolder, Path.GetFileName(orderPath)), CancellationToken.None);
        }

        private void MoveTo(Calibration calibration, string folder)
        {
            string target = Path.Combine(folder, calibration.Order.FileName);
            if (target != calibration.File)
            {
                File.Delete(target);
                File.Move(calibration.File, target);
            }
        }
    }
}
