using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ServiceInterface;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication
{
    /// <summary>
    /// Device operations; every async call takes the cancellation token first, before its other
    /// arguments.
    /// </summary>
    public interface IDeviceCommunication
    {
        /// <summary>
        /// Identifies the session opened by OpenSession.
        /// </summary>
        byte[] SessionId { get; }

        Task<string> OpenSession(CancellationToken cancellationToken);

        Task DisconnectAsync(CancellationToken cancellationToken);

        Task ReconnectAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Service mode runs under the given user name; LeaveServiceAsync ends it.
        /// </summary>
        Task EnterServiceAsync(CancellationToken cancellationToken, string userName);

        Task LeaveServiceAsync(CancellationToken cancellationToken);

        Task<IInstrumentInfo> GetInstrumentInfoAsync(CancellationToken cancellationToken);

        Task<IMethod> ExecuteMethodAsync(CancellationToken cancellationToken, string method, string comment);

        Task CancelAsync(CancellationToken cancellationToken);

        Task CleanUpAsync(CancellationToken cancellationToken);

        Task<IEnumerable<string>> GetListOfProperties(CancellationToken cancellationToken);

        /// <summary>
        /// Returns an untyped value; callers cast it to the type they expect.
        /// </summary>
        Task<object> GetProperty(CancellationToken cancellationToken, string propertyName);

        Task SetProperty(CancellationToken cancellationToken, string path, object value);

        /// <summary>
        /// File operations address one device file system per call.
        /// </summary>
        Task<IEnumerable<string>> GetListOfFiles(CancellationToken cancellationToken, DeviceFileSystem fileSystem);

        Task PushFile(CancellationToken cancellationToken, DeviceFileSystem fileSystem, string fileName, string localPath);

        Task PullFile(CancellationToken cancellationToken, DeviceFileSystem fileSystem, string fileName, string localPath);

        Task DeleteFile(CancellationToken cancellationToken, DeviceFileSystem fileSystem, string fileName);

        Task PerformConnectionCheck(CancellationToken cancellationToken);

        Task StartSoftwareUpdate(CancellationToken cancellationToken, string filename);

        bool IsDeviceDetected();
    }
}
