using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.IO;
using System.IO.Ports;
using ServiceInterface.Proto;
using ServiceInterface.Properties;
using Evteto;
using System;
using Google.Protobuf;

namespace ServiceInterface
{
    #region Types

    /// <summary>
    /// Phases reported through DownloadEventHandler during a file transfer.
    /// </summary>
    public enum DownloadState
    {
        Null,
        Start,
        Progress,
        End
    }

    public enum NotificationType
    {
        Info,
        Warning,
        Error
    }

    /// <summary>
    /// Values are cast from the wire enum, so both must keep the same numbers.
    /// </summary>
    public enum DeviceFileSystem
    {
        Root = EFilesystem.KRoot,
        Export = EFilesystem.KExport,
        Import = EFilesystem.KImport,
        Log = EFilesystem.KLog,
        Results = EFilesystem.KResults,
    }

    #endregion

    /// <summary>
    /// Device operations for the tool. Apart from Connect, callers are expected to be connected,
    /// and session-based calls need SessionToken.
    /// </summary>
    public interface IDevice : System.IDisposable, INotifyPropertyChanged
    {
        event System.EventHandler<NotificationEventArgs> NotificationReceived;
        event System.EventHandler<DownloadEventArgs> DownloadEventHandler;
        #region Properties

        /// <summary>
        /// Has a property change notification because the transport state changes on background
        /// threads.
        /// </summary>
        bool IsConnected { get; }

        bool IsEnabled { get; }

        /// <summary>
        /// The SessionToken.
        /// </summary>
        byte[] SessionToken { get; }

        #endregion Properties

        #region Communication

        /// <summary>
        /// Connects to a device.
        /// </summary>
        void Connect(string portName, ProtocolConfiguration configuration = null);

        /// <summary>
        /// Disconnects from device.
        /// </summary>
        void Disconnect();


        /// <summary>
        /// Returns information about the connected device(if connected).
        /// </summary>
        /// <returns>Information about the device.</returns>
        IInstrumentInfo GetInstrumentInfo();

        /// <summary>
        /// If needed, start a new session.
        /// </summary>
        void OpenSession();

        /// <summary>
        /// Forces to close a session.
        /// </summary>
        void CloseSession();

        /// <summary>
        /// Switch instrument to service mode.
        /// </summary>
        void EnterService(string username);

        /// <summary>
        /// Switch instrument back from service mode.
        /// </summary>
        void LeaveService();

        /// <summary>
        /// Execute a method.
        /// </summary>
        /// <param name="method">The method name.</param>
        /// <param name="comment">A custom comment.</param>
        /// <returns>The executed method.</returns>
        IMethod ExecuteMethod(string method, string comment);

        /// <summary>
        /// Get a list of all files existent at the given fileSystem
        /// </summary>
        /// <param name="fileSystem">The fileSystem.</param>
        /// <returns>The list of files.</returns>
        IEnumerable<string> GetListOfFiles(DeviceFileSystem fileSystem);

        /// <summary>
        /// Load a file from device to PC.
        /// </summary>
        /// <param name="fileSystem">The destination filesystem.</param>
        /// <param name="fileName">
        /// The name of the remote file in device.
        /// If fileName == "" or "null", a file dialog should be opened.
        /// </param>
        /// <param name="localPath">
        /// The to store path and name.
        /// </param>
        void PullFile(DeviceFileSystem fileSystem, string fileName, string localPath);

        /// <summary>
        /// Load a File from PC to device.
        /// </summary>
        /// <param name="fileSystem">The destination filesystem</param>
        /// <param name="fileName">
        /// The name of the remote file in device.
        /// If fileName == "" or "null", a file dialog should be opened.
        /// </param>
        /// <param name="localPath">
        /// The from file path and name.
        /// </param>
        void PushFile(DeviceFileSystem fileSystem, string fileName, string localPath);

        /// <summary>
        /// Remove a File on device. 
        /// </summary>
        /// <param name="fileName">The filename.</param>
        void DeleteFile(DeviceFileSystem fileSystem, string fileName);

        /// <summary>
        /// This service function returns all files of the device configuration and 
        /// marks the configuration as busy. It should be run before file downloads.
        /// The returned files contain the licensed features, there system settings and user configuration.
        /// These files could be uploaded later to bring back device into same state.
        /// </summary>
        void InitiatBackup(DeviceFileSystem fileSystem, string fileName);

        /// <summary>
        /// Finializes changes to device prior to last action.
        /// </summary>
        void FinalizeRestore(DeviceFileSystem fileSystem, string fileName);

        /// <summary>
        /// Triggers the update process.
        /// </summary>
        void StartSoftwareUpdate(string fileName);

        /// <summary>
        /// Return a list of available tree elements in the form of a list of part (microfluid, prepPump1,..., full device specific)
        /// </summary>
        /// <returns>list of full parameter paths</returns>
        IEnumerable<string> GetListOfProperties();

        /// <summary>
        /// get device parameters
        /// </summary>
        /// <param name="path">part(microfluid, prepPump1,..., full device specific)</param>
        /// <returns>equivalent property</returns>
        object GetProperty(string path);

        /// <summary>
        /// set device parameters
        /// </summary>
        /// <param name="path">part(microfluid, prepPump1,..., full device specific)</param>
        /// <returns>equivalent property</returns>
        /// <exception cref="ServiceError">Property is not present</exception>
        void SetProperty(string path, object value);
        #endregion Communication
    }
}
