using ServiceInterface;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication
{
    /// <summary>
    /// Device commands used by the service tools; they cover session, properties, files, methods
    /// and updates. Every async call takes the cancellation token first, before its other
    /// arguments.
    /// </summary>
    public interface IDeviceCommunication
    {
        /// <summary>
        /// Identifies the session opened by OpenSession.
        /// </summary>
        byte[] SessionId { get; }

        Task DisconnectAsync(CancellationToken cancellationToken);

        Task ReconnectAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Returns the session id as a hex string.
        /// </summary>
        Task<string> OpenSession(CancellationToken cancellationToken);
        /// <summary>
        /// Service mode runs under the given user name; LeaveServiceAsync ends it.
        /// </summary>
        Task EnterServiceAsync(CancellationToken cancellationToken, string userName);
        Task LeaveServiceAsync(CancellationToken cancellationToken);

        Task<IInstrumentInfo> GetInstrumentInfoAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Executes a specified method on the device
        /// </summary>
        /// <param Name="cancellationToken">A CancellationToken for cancelling the task</param>
        /// <param Name="method">The method to execute</param>
        /// <param Name="comment">A comment passed with the method call</param>
        /// <returns>IMethod object that provides data associated with the method call</returns>
        Task<IMethod> ExecuteMethodAsync(CancellationToken cancellationToken, string method, string comment);

        /// <summary>
        /// Cancel any running method
        /// </summary>
        /// <param Name="cancellationToken">A CancellationToken for cancelling the task</param>
        Task CancelAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Property access is by name; SetProperty takes a path.
        /// </summary>
        Task CleanUpAsync(CancellationToken cancellationToken);
        Task<IEnumerable<string>> GetListOfProperties(CancellationToken cancellationToken);
        /// <summary>
        /// Returns an untyped value; callers cast it to the type they expect.
        /// </summary>
        Task<object> GetProperty(CancellationToken cancellationToken, string propertyName);
        Task SetProperty(CancellationToken cancellationToken, string path, object value);

        /// <summary>
        /// Gets the list of files on the device.
        /// File operations address one device file system per call.
        /// </summary>
        /// <param Name="cancellationToken">A CancellationToken for cancelling the task</param>
        /// <param Name="fileSystem">The filesystem to query</param>
        /// <returns>The names of the files on the filesystem</returns>
        Task<IEnumerable<string>> GetListOfFiles(CancellationToken cancellationToken, DeviceFileSystem fileSystem);

        /// <summary>
        /// Pushes a file onto the device.
        /// </summary>
        /// <param Name="cancellationToken">A CancellationToken for cancelling the task</param>
        /// <param Name="fileSystem">The filesystem to push the file to</param>
        /// <param Name="fileName">The Name on the device we want to write to</param>
        /// <param Name="localPath">The local path of the file we want to write</param>
        Task PushFile(CancellationToken cancellationToken, DeviceFileSystem fileSystem, string fileName, string localPath);

        /// <summary>
        /// Copies a device file to localPath, the reverse of PushFile.
        /// </summary>
        Task PullFile(CancellationToken cancellationToken, DeviceFileSystem fileSystem, string fileName, string localPath);
        Task DeleteFile(CancellationToken cancellationToken, DeviceFileSystem fileSystem, string fileName);

        Task PerformConnectionCheck(CancellationToken cancellationToken);

        Task StartSoftwareUpdate(CancellationToken cancellationToken, string filename);

        bool IsDeviceDetected();
    }
}
