/*
 * Defines the contract for working with a device in service mode: opening a session, entering and
 * leaving service, reading instrument info, and running methods with cancel and clean-up. It also
 * covers named properties, listing and transferring files on a DeviceFileSystem, and checking for
 * USB presence.
 */
using ServiceInterface;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses
{
    public interface IDeviceCommunication
    {
        /// <summary>
        /// In DeviceCommunication, the returned string is the session data encoded as hex.
        /// </summary>
        Task<string> OpenSession(CancellationToken cancellationToken);

        Task DisconnectAsync(CancellationToken cancellationToken);

        Task ReconnectAsync(CancellationToken cancellationToken);

        Task EnterServiceAsync(CancellationToken cancellationToken, string userName);

        Task LeaveServiceAsync(CancellationToken cancellationToken);

        Task<IInstrumentInfo> GetInstrumentInfoAsync(CancellationToken cancellationToken);

        Task<IMethod> ExecuteMethodAsync(CancellationToken cancellationToken, string method, string comment);

        Task CancelAsync(CancellationToken cancellationToken);

        Task CleanUpAsync(CancellationToken cancellationToken);

        Task<IEnumerable<string>> GetListOfProperties(CancellationToken cancellationToken);

        Task<object> GetProperty(CancellationToken cancellationToken, string propertyName);

        Task SetProperty(CancellationToken cancellationToken, string path, object value);

        Task<IEnumerable<string>> GetListOfFiles(CancellationToken cancellationToken, DeviceFileSystem fileSystem);

        Task PushFile(CancellationToken cancellationToken, DeviceFileSystem fileSystem, string fileName, string localPath);

        Task PullFile(CancellationToken cancellationToken, DeviceFileSystem fileSystem, string fileName, string localPath);

        Task DeleteFile(CancellationToken cancellationToken, DeviceFileSystem fileSystem, string fileName);

        /// <summary>
        /// In DeviceCommunication, this refreshes the connection and sets up a session plus service
        /// login when SessionId is null; most data commands call it first.
        /// </summary>
        Task PerformConnectionCheck(CancellationToken cancellationToken);

        /// <summary>
        /// Null while no session is open; this is what triggers session setup in
        /// PerformConnectionCheck.
        /// </summary>
        byte[] SessionId { get; }

        bool IsDeviceDetected();
    }
}
