/*
 * Drives an instrument through a request/response protocol. Each public operation builds one
 * MRequest, sends it through _protocol.Process with a read timeout, and turns a Success of false
 * into an InvalidOperationException. OpenSession derives a token from the device's reply and keeps
 * it in _session; most later calls refuse to run without it, and CloseSession clears it. File
 * transfers chain OpenFile, repeated ReadFile or WriteFile calls, and CloseFile on a device
 * handle. Two subclasses supply _protocol, one over a COBS-framed serial port and one over IP, and
 * relay protocol notifications and connection changes as events and property changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using Evteto;
using ServiceInterface.Proto;

namespace ServiceInterface.Proto
{
    // This class implements the general part for the communication interface.
    // Subclasses of this need to be created for each specific interface.
    // For a description see the IDevice interface.
    internal class ProtobufDevice : ObservableObject
    {
        /// <summary>
        /// This is set only by the subclasses' Connect and is cleared on Dispose or connection
        /// loss. Every request method dereferences it, so requests need a live connection.
        /// </summary>
        public AbstractProtocol _protocol;
        private readonly ILogger _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Supplies the short and long read timeouts. Both subclasses replace it in Connect with
        /// the caller's configuration.
        /// </summary>
        protected ProtocolConfiguration _configuration = new ProtocolConfiguration();

        /// <summary>
        /// Holds the token derived in OpenSession. It is null before that call and after
        /// CloseSession, and it is copied into every session-bound request.
        /// </summary>
        private byte[] _session;
        public event EventHandler<NotificationEventArgs> NotificationReceived;

        public ProtobufDevice()
        {
        }

        public AbstractProtocol.EConnectionState ConnectionState
        {
            // Without a protocol the device reports kDisabled, which also makes IsEnabled and
            // IsConnected false.
            get { return _protocol != null ? _protocol.ConnectionState : AbstractProtocol.EConnectionState.kDisabled; }
        }

        public bool IsEnabled
        {
            // Relies on the enum order: every state at or above kEnabled counts as enabled.
            get { return _protocol != null && _protocol.ConnectionState >= AbstractProtocol.EConnectionState.kEnabled; }
        }

        public bool IsConnected
        {
            get { return _protocol != null && _protocol.ConnectionState == AbstractProtocol.EConnectionState.kConnected; }
        }

        /// <summary>
        /// Returns the stored array itself, not a copy.
        /// </summary>
        public byte[] SessionToken
        {
            get { return _session; }
        }

        protected void _protocol_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a ConnectionState change is relayed, and it is relayed as changes of the two
            // derived flags.
            if (e.PropertyName == "ConnectionState")
            {
                RaisePropertyChanged("IsEnabled");
                RaisePropertyChanged("IsConnected");
            }
        }

        protected void OnNotification(NotificationType type, string text)
        {
            // Subscribers see the device, not the protocol, as the sender; nothing is raised when
            // there are no subscribers.
            NotificationReceived?.Invoke(this, new NotificationEventArgs {Type = type, Text = text});
        }

        public IInstrumentInfo GetInstrumentInfo()
        {
            _log.Debug("GetInstrumentInfo");
            
            var request = new MRequest
            {
                Getinstrumentinforequest = new MGetInstrumentInfoRequest
                {
                }
            };

            // Needs no session and uses the short timeout, unlike the session-bound calls.
            var response = _protocol.Process(request, _configuration.ReadTimeOut_ShortCall);

            if (response.Getinstrumentinforesponse.Success == false)
                throw new InvalidOperationException(Properties.Text.OperationFailedOnDevice);

            var info = response.Getinstrumentinforesponse.Info;

            // Each device module becomes a ModuleInfo. ToList materialises the result, so the
            // returned object holds its own list rather than a lazy query over the response.
            var modules = info.Modules.Select(
                 module => new ModuleInfo
                 {
                     Id = module.ModuleId,
                     Name = module.ModuleName,
                     SerialNumber = module.ModuleSerialNumber,
                     HardwareVersion = module.ModuleVersionHw,
                     SoftwareVersion = module.ModuleVersionSw,
                 }).Cast<IModuleInfo>().ToList();


            return new InstrumentInfo
            {
                Name = info.InstrumentName,
                Family = info.InstrumentFamily,
                Type = info.InstrumentType,
                Interface = info.InstrumentInterface,
                ModuleInfos = modules
            };
        }

        /// <summary>
        /// Must succeed before any call that checks _session. Each successful call replaces the
        /// previous token.
        /// </summary>
        public void OpenSession()
        {
            _log.Debug("OpenSession");
            
            var request = new MRequest
            {
                Opensessionrequest = new MOpenSessionRequest
                {
                }
            };

            // A failed reply throws before any hashing, which leaves the previous token in place.
            var response = _protocol.Process(request, _configuration.ReadTimeOut_LongCall);

            if (response.Opensessionresponse.Success == false)
                throw new InvalidOperationException(Properties.Text.OperationFailedOnDevice);

            // The token is the MD5 digest of the device's session bytes followed by the four bytes
            // below, passed through FormatHelper.BytesToHex. For example, a 16-byte session gives
            // a 20-byte input and a 16-byte digest.
            using (var md5 = MD5.Create())
            {
                var prefix = new byte[] {0x00, 0x00, 0x00, 0x00}; // salt appended to the session
                var input = response.Opensessionresponse.Session.ToByteArray();
                var bytesToHash = new byte[input.Length + prefix.Length]; 
                input.CopyTo(bytesToHash, 0);  
                prefix.CopyTo(bytesToHash, input.Length);
                _session = FormatHelper.BytesToHex(md5.ComputeHash(bytesToHash));
            }

            // Raised so that observers bound to SessionToken pick up the new value.
            RaisePropertyChanged("SessionToken");
        }

        public void CloseSession()
        {
            _log.Debug("CloseSession");
            
            var request = new MRequest
            {
                Closesessionrequest = new MCloseSessionRequest
                {
                    Session = _session != null
                        ? Google.Protobuf.ByteString.CopyFrom(_session)
                        : Google.Protobuf.ByteString.Empty
                }
            };

            var response = _protocol.Process(request, _configuration.ReadTimeOut_LongCall);

            // The token is cleared before Success is checked. Even a failed close leaves no
            // session, and later session-bound calls then throw NoSessionToken.
            _session = null;

            RaisePropertyChanged("SessionToken");

            if (response.Closesessionresponse.Success == false)
                throw new InvalidOperationException(Properties.Text.OperationFailedOnDevice);
        }

        public void EnterService(string username)
        {
            _log.Debug("EnterService");
            
            // Guarded locally, so no request is sent without a token.
            if (_session == null)
                throw new InvalidOperationException(Properties.Text.NoSessionToken);

            var request = new MRequest
            {
                Enterservicerequest = new MEnterServiceRequest
                {
                    Session = Google.Protobuf.ByteString.CopyFrom(_session),
                    Username = username
                }
            };

            var response = _protocol.Process(request, _configuration.ReadTimeOut_LongCall);

            // Success from the device is the only result; nothing is stored locally when entering
            // or leaving service mode.
            if (response.Enterserviceresponse.Success == false)
                throw new InvalidOperationException(Properties.Text.OperationFailedOnDevice);
        }

        public void LeaveService()
        {
            _log.Debug("LeaveService");
            
            if (_session == null)
                throw new InvalidOperationException(Properties.Text.NoSessionToken);

            var request = new MRequest
            {
                Leaveservicerequest = new MLeaveServiceRequest
                {
                    Session = Google.Protobuf.ByteString.CopyFrom(_session)
                }
            };

            var response = _protocol.Process(request, _configuration.ReadTimeOut_LongCall);

            if (response.Leaveserviceresponse.Success == false)
                throw new InvalidOperationException(Properties.Text.OperationFailedOnDevice);
        }

        public IMethod ExecuteMethod(string method, string comment)
        {
            _log.Debug("ExecuteMethod");
            
            if (_session == null)
                throw new InvalidOperationException(Properties.Text.NoSessionToken);

            var request = new MRequest
            {
                Executemethodrequest = new MExecuteMethodRequest
                {
                    Session = Google.Protobuf.ByteString.CopyFrom(_session),
                    Method = method,
                    Comment = comment
                }
            };

            var response = _protocol.Process(request, _configuration.ReadTimeOut_LongCall);

            if (response.Executemethodresponse.Success == false)
                throw new InvalidOperationException(Properties.Text.OperationFailedOnDevice);

            // The returned Method is built from the protocol and the handle that the device
            // assigned to this run.
            return new Method(_protocol, response.Executemethodresponse.Handle);
        }

        public IEnumerable<string> GetListOfFiles(DeviceFileSystem fileSystem)
        {
            _log.Debug("GetListOfFiles");
            
            if (_session == null)
                throw new InvalidOperationException(Properties.Text.NoSessionToken);

            // GetFileSystem throws for an unknown value before anything is sent.
            var request = new MRequest
            {
                Getlistoffilesrequest = new MGetListOfFilesRequest
                {
                    Session = Google.Protobuf.ByteString.CopyFrom(_session),
                    Filesystem = GetFileSystem(fileSystem)
                }
            };

            var response = _protocol.Process(request, _configuration.ReadTimeOut_LongCall);

            if (response.Getlistoffilesresponse.Success == false)
                throw new InvalidOperationException(Properties.Text.OperationFailedOnDevice);

            return response.Getlistoffilesresponse.Filenames;
        }

        public void PullFile(DeviceFileSystem fileSystem, string fileName, string localPath)
        {
            _log.Debug("PullFile " + fileName + " to " + localPath);
            if (_session == null)
                throw new InvalidOperationException(Properties.Text.NoSessionToken);

            // Opening the remote file first means a missing file or a refused read fails before
            // any local file is created.
            var handle = OpenFile(fileSystem, fileName, MOpenFileRequest.Types.AttributType.Read);

            try
            {
                // File.Create truncates an existing local file at this path.
                using (var file = File.Create(localPath))
                {
                    for (;;)
                    {
                        // Each ReadFile is one round trip. The device marks end of file with an
                        // empty buffer, which ends the loop.
                        var buffer = ReadFile(handle);
                        if (buffer.Length < 1)
                            break;
                        
                        _log.Debug($"Received {buffer.Length} bytes of file {fileName}");
                        file.Write(buffer, 0, buffer.Length);
                    }
                }
            }
            finally
            {
                // Runs even if a read or a local write throws, so the device handle is released on
                // errors as well.
                CloseFile(handle);
                _log.Debug("Finished downloading file " + fileName);
            }
        }

        public void PushFile(DeviceFileSystem fileSystem, string fileName, string localPath)
        {
            _log.Debug("PushFile");
            
            if (_session == null)
                throw new InvalidOperationException(Properties.Text.NoSessionToken);

            // A missing local file is detected only after the remote file has been opened; the
            // finally block still closes the handle.
            var handle = OpenFile(fileSystem, fileName, MOpenFileRequest.Types.AttributType.Write);

            try
            {
                using (var file = File.OpenRead(localPath))
                {
                    // Data is sent in 4 KiB chunks: a 10,000-byte file goes out as 4,096, 4,096
                    // and 1,808 bytes, each in its own WriteFile request.
                    var buffer = new byte[4096];
                    for (;;)
                    {
                        var count = file.Read(buffer, 0, buffer.Length);
                        if (count < 1)
                            break;

                        // Only count bytes are sent, so leftover bytes from an earlier, longer
                        // read are never transmitted.
                        WriteFile(handle, buffer, 0, count);
                    }
                }
            }
            finally
            {
                CloseFile(handle);
            }
        }

        public void DeleteFile(DeviceFileSystem fileSystem, string fileName)
        {
            _log.Debug("DeleteFile");
            
            if (_session == null)
                throw new InvalidOperationException(Properties.Text.NoSessionToken);

            var request = new MRequest
            {
                Deletefilerequest = new MDeleteFileRequest
                {
                    Session = Google.Protobuf.ByteString.CopyFrom(_session),
                    Filesystem = GetFileSystem(fileSystem),
                    Filename = fileName
                }
            };

            var response = _protocol.Process(request, _configuration.ReadTimeOut_LongCall);
            if (response.Deletefileresponse.Success == false)
                throw new InvalidOperationException(Properties.Text.OperationFailedOnDevice);
        }

        public void InitiatBackup(DeviceFileSystem fileSystem, string fileName)
        {
            _log.Debug("InitatBackup");
            
            if (_session == null)
                throw new InvalidOperationException(Properties.Text.NoSessionToken);

            var request = new MRequest
            {
                Backuprequest = new MBackupRequest
                {
                    Session = Google.Protobuf.ByteString.CopyFrom(_session),
                    Filesystem = GetFileSystem(fileSystem),
                    Filename = fileName
                }
            };

            // This call and the ones below take the long timeout from _protocol rather than from
            // _configuration.
            var response = _protocol.Process(request, _protocol.ReadTimeOut_LongCall);
            if (response.Backupresponse.Success == false)
                throw new InvalidOperationException(Properties.Text.OperationFailedOnDevice);
        }

        public void FinalizeRestore(DeviceFileSystem fileSystem, string fileName)
        {
            _log.Debug("FinalizeRestore");
            
            if (_session == null)
                throw new InvalidOperationException(Properties.Text.NoSessionToken);

            var request = new MRequest
            {
                Restorerequest = new MRestoreRequest
                {
                    Session = Google.Protobuf.ByteString.CopyFrom(_session),
                    Filesystem = GetFileSystem(fileSystem),
                    Filename = fileName
                }
            };

            var response = _protocol.Process(request, _protocol.ReadTimeOut_LongCall);
            if (response.Restoreresponse.Success == false)
                throw new InvalidOperationException(Properties.Text.OperationFailedOnDevice);
        }


        /// <summary>
        /// Translates the public enum to the wire enum one to one; any other value throws before a
        /// request is built.
        /// </summary>
        private EFilesystem GetFileSystem(DeviceFileSystem fileSystem)
        {
            switch (fileSystem)
            {
                case DeviceFileSystem.Root:
                    return EFilesystem.KRoot;
                case DeviceFileSystem.Export:
                    return EFilesystem.KExport;
                case DeviceFileSystem.Import:
                    return EFilesystem.KImport;
                case DeviceFileSystem.Log:
                    return EFilesystem.KLog;
                case DeviceFileSystem.Results:
                    return EFilesystem.KResults;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Callers must check _session first, because this helper copies it without a check of its
        /// own. It returns the device handle used by ReadFile, WriteFile and CloseFile.
        /// </summary>
        private uint OpenFile(DeviceFileSystem fileSystem, string fileName,
            MOpenFileRequest.Types.AttributType attribute)
        {
            _log.Debug("OpenFile");
            
            var request = new MRequest
            {
                Openfilerequest = new MOpenFileRequest
                {
                    Session = Google.Protobuf.ByteString.CopyFrom(_session),
                    Filesystem = GetFileSystem(fileSystem),
                    Filename = fileName,
                    Attribute = attribute
                }
            };

            var response = _protocol.Process(request, _protocol.ReadTimeOut_LongCall);
            if (response.Openfileresponse.Success == false)
                throw new InvalidOperationException(Properties.Text.OperationFailedOnDevice);

            return response.Openfileresponse.Handle;
        }

        private void CloseFile(uint handle)
        {
            _log.Debug("CloseFile");
            
            // Closing needs only the handle, not the session.
            var request = new MRequest
            {
                Closefilerequest = new MCloseFileRequest
                {
                    Handle = handle
                }
            };

            var response = _protocol.Process(request, _protocol.ReadTimeOut_LongCall);

            // This helper is also called from finally blocks, so an exception thrown here replaces
            // any exception already in flight.
            if (response.Closefileresponse.Success == false)
                throw new InvalidOperationException(Properties.Text.OperationFailedOnDevice);
        }

        private byte[] ReadFile(uint handle)
        {
            _log.Debug("ReadFile");
            
            var request = new MRequest
            {
                Readfilerequest = new MReadFileRequest
                {
                    Handle = handle
                }
            };

            var response = _protocol.Process(request, _protocol.ReadTimeOut_LongCall);

            if (response.Readfileresponse.Success == false)
                throw new InvalidOperationException(Properties.Text.OperationFailedOnDevice);

            // An empty buffer here is what PullFile treats as end of file.
            return response.Readfileresponse.Buffer.ToByteArray();
        }

        private void WriteFile(uint handle, byte[] buffer, int offset, int count)
        {
            _log.Debug("WriteFile");
            
            var request = new MRequest
            {
                Writefilerequest = new MWriteFileRequest
                {
                    Handle = handle,
                    Buffer = Google.Protobuf.ByteString.CopyFrom(buffer, offset, count)
                }
            };

            var response = _protocol.Process(request, _protocol.ReadTimeOut_LongCall);
            if (response.Writefileresponse.Success == false)
                throw new InvalidOperationException(Properties.Text.OperationFailedOnDevice);
        }

        public IEnumerable<string> GetListOfProperties()
        {
            _log.Debug("GetListOfProperties");
            
            if (_session == null)
                throw new InvalidOperationException(Properties.Text.NoSessionToken);

            var request = new MRequest
            {
                Getlistofpropertiesrequest = new MGetListOfPropertiesRequest
                {
                    Session = Google.Protobuf.ByteString.CopyFrom(_session),
                }
            };

            var response = _protocol.Process(request, _protocol.ReadTimeOut_LongCall);

            if (response.Getlistofpropertiesrespose.Success == false)
                throw new InvalidOperationException(Properties.Text.OperationFailedOnDevice);

            // ToArray gives the caller a copy detached from the response message.
            return response.Getlistofpropertiesrespose.Properties.ToArray();
        }

        public object GetProperty(string path)
        {
            _log.Debug("GetProperty");
            
            if (_session == null)
                throw new InvalidOperationException(Properties.Text.NoSessionToken);

            var request = new MRequest
            {
                Getpropertyrequest = new MGetPropertyRequest
                {
                    Session = Google.Protobuf.ByteString.CopyFrom(_session),
                    Path = path,
                }
            };

            var response = _protocol.Process(request, _protocol.ReadTimeOut_LongCall);

            if (response.Getpropertyresponse.Success == false)
                throw new InvalidOperationException(Properties.Text.OperationFailedOnDevice);

            // The oneof case decides the boxed type returned: a ValueInt64 property comes back as
            // a boxed long, a timestamp as a DateTime, and bytes as a new array. A property with
            // no value set throws.
            switch (response.Getpropertyresponse.Property.ValueTypeCase)
            {
                case MProperty.ValueTypeOneofCase.ValueInt32:
                    return response.Getpropertyresponse.Property.ValueInt32;
                case MProperty.ValueTypeOneofCase.ValueInt64:
                    return response.Getpropertyresponse.Property.ValueInt64;
                case MProperty.ValueTypeOneofCase.ValueFloat:
                    return response.Getpropertyresponse.Property.ValueFloat;
                case MProperty.ValueTypeOneofCase.ValueDouble:
                    return response.Getpropertyresponse.Property.ValueDouble;
                case MProperty.ValueTypeOneofCase.ValueString:
                    return response.Getpropertyresponse.Property.ValueString;
                case MProperty.ValueTypeOneofCase.ValueBytes:
                    return response.Getpropertyresponse.Property.ValueBytes.ToByteArray();
                case MProperty.ValueTypeOneofCase.ValueDecimal:
                    return response.Getpropertyresponse.Property.ValueDecimal;
                case MProperty.ValueTypeOneofCase.ValueDatetime:
                    return response.Getpropertyresponse.Property.ValueDatetime.ToDateTime();
                case MProperty.ValueTypeOneofCase.ValueBoolean:
                    return response.Getpropertyresponse.Property.ValueBoolean;
                case MProperty.ValueTypeOneofCase.None:
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public void SetProperty(string path, object value)
        {
            _log.Debug("SetProperty");
            
            if (_session == null)
                throw new InvalidOperationException(Properties.Text.NoSessionToken);

            var request = new MRequest
            {
                Setpropertyrequest = new MSetPropertyRequest
                {
                    Session = Google.Protobuf.ByteString.CopyFrom(_session),
                    Path = path,
                    Property = new MProperty()
                }
            };

            // Matches the exact runtime type, not a conversion. An int goes to ValueInt32, but a
            // boxed short or uint matches nothing and throws, and so does null, because type
            // patterns never match null.
            switch (value)
            {
                case int intValue:
                    request.Setpropertyrequest.Property.ValueInt32 = intValue;
                    break;
                case long longValue:
                    request.Setpropertyrequest.Property.ValueInt64 = longValue;
                    break;
                case float floatValue:
                    request.Setpropertyrequest.Property.ValueFloat = floatValue;
                    break;
                case double doubleValue:
                    request.Setpropertyrequest.Property.ValueDouble = doubleValue;
                    break;
                case string stringValue:
                    request.Setpropertyrequest.Property.ValueString = stringValue;
                    break;
                case byte[] bytesValue:
                    request.Setpropertyrequest.Property.ValueBytes = Google.Protobuf.ByteString.CopyFrom(bytesValue);
                    break;
                case DateTime dateTimeValue:
                    // Timestamp.FromDateTime accepts only DateTimeKind.Utc values, so a local or
                    // unspecified time throws here.
                    request.Setpropertyrequest.Property.ValueDatetime =
                        Google.Protobuf.WellKnownTypes.Timestamp.FromDateTime(dateTimeValue);
                    break;
                case bool booleanValue:
                    request.Setpropertyrequest.Property.ValueBoolean = booleanValue;
                    break;
                default:
                    throw new ArgumentException("Unsupported property type");
            }

            // The device is contacted only after the value has been encoded.
            var response = _protocol.Process(request, _protocol.ReadTimeOut_LongCall);
            var result = response.Setpropertyresponse.Success;
            if (result == false)
                throw new InvalidOperationException(Properties.Text.OperationFailedOnDevice);
        }

        public void StartSoftwareUpdate(string filenname)
        {
            _log.Debug("StartSoftwareUpdate");
            
            var request = new MRequest
            {
                Startsoftwareupdaterequest = new MStartSoftwareUpdateRequest
                {
                    Session = Google.Protobuf.ByteString.CopyFrom(_session),
                    Filename = filenname
                }
            };

            // Uses a fixed timeout value of 60000 in place of either configured timeout.
            var response = _protocol.Process(request, 60000/* long timout*/);
            var result = response.Startsoftwareupdateresponse.Success;
            if (result == false)
                throw new InvalidOperationException(Properties.Text.OperationFailedOnDevice);
        }
    }

    // This class implements the serial port interface
    internal class ProtobufDeviceOverSerial : ProtobufDevice, IDevice
    {
        private readonly ILogger _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private SerialPort _serialPort;
        /// <summary>
        /// Hides the base field. Connect sets both fields, so the base request methods also use the
        /// caller's timeouts.
        /// </summary>
        private ProtocolConfiguration _configuration;

        public event EventHandler<DownloadEventArgs> DownloadEventHandler;

        /// <summary>
        /// Opens the port, wraps its stream in a COBS-framed Transport and starts
        /// ProtocolOverSerial. Any failure after the port opens closes and disposes the port,
        /// disposes a partly built protocol and rethrows.
        /// </summary>
        public void Connect(string portName, ProtocolConfiguration configuration)
        {
            _configuration = configuration;
            base._configuration = configuration;

            _serialPort = new SerialPort(portName);
            // The baud rate is fixed at 115200; other port settings keep the SerialPort defaults.
            _serialPort.BaudRate = 115200;

            _serialPort.Open();

            try
            {
                var stream = _serialPort.BaseStream;

                var transport = new Transport(stream, new CobsEncoder(), new CobsDecoder());

                _protocol = new ProtocolOverSerial(transport, _configuration);
                _protocol.ConnectionClosed += _protocol_ConnectionClosed;
                _protocol.NotificationReceived += _protocol_NotificationReceived;
                _protocol.Startup();

                // Subscribed after Startup, so state changes during startup are not relayed; the
                // two raises below announce the resulting state instead.
                _protocol.PropertyChanged += _protocol_PropertyChanged;

                RaisePropertyChanged("IsConnected");
                RaisePropertyChanged("IsEnabled");
            }
            catch (Exception)
            {
                _serialPort.Close();
                _serialPort.Dispose();
                _serialPort = null;
                _protocol?.Dispose();
                _protocol = null;
                throw;
            }
        }

        /// <summary>
        /// Can be called repeatedly: the port is checked for null, the protocol call is
        /// null-conditional, and both fields are reset to null.
        /// </summary>
        public void Dispose()
        {
            if (_serialPort != null)
            {
                _serialPort.Close();
                _serialPort.Dispose();
                _serialPort = null;
            }

            _protocol?.Dispose();
            _protocol = null;
        }

        public void Disconnect()
        {
            // The port is closed before the protocol shuts down. Unlike Dispose, this keeps the
            // protocol object.
            _serialPort.Close();
            _protocol?.Shutdown();
            _serialPort.Dispose();
            _serialPort = null;
        }

        private void _protocol_NotificationReceived(object sender, AbstractProtocol.NotificationEventArgs e)
        {
            _log.Debug("NotificationReceived");
            // Info, warning and error texts are raised through NotificationReceived. Method-state
            // notifications are ignored here, and any other payload is only logged.
            switch (e.Notification.PayloadCase)
            {
                case MNotification.PayloadOneofCase.Info:
                    OnNotification(NotificationType.Info, e.Notification.Info.Text);
                    break;
                case MNotification.PayloadOneofCase.Warning:
                    OnNotification(NotificationType.Warning, e.Notification.Warning.Text);
                    break;
                case MNotification.PayloadOneofCase.Error:
                    OnNotification(NotificationType.Error, e.Notification.Error.Text);
                    break;
                case MNotification.PayloadOneofCase.Methodstate:
                    break;
                case MNotification.PayloadOneofCase.None:
                default:
                    _log.Debug("Received unknown notification");
                    break;
            }
        }

        /// <summary>
        /// On connection loss the handlers are detached and the protocol is dropped.
        /// ConnectionState then falls back to kDisabled and IsConnected reads false.
        /// </summary>
        private void _protocol_ConnectionClosed(object sender, EventArgs e)
        {
            _protocol.ConnectionClosed -= _protocol_ConnectionClosed;
            _protocol.NotificationReceived -= _protocol_NotificationReceived;
            _protocol?.Dispose();
            _protocol = null;
            RaisePropertyChanged("IsConnected");
        }

        private void _protocol_DownloadEventHandler(object sender, DownloadEventArgs e)
        {
            _log.Debug("DownloadEventArgs");
            DownloadEventHandler?.Invoke(this, e);
        }
    }

    // This class implements the IP interface
    internal class ProtobufDeviceOverIP : ProtobufDevice, IDevice
    {
        private readonly ILogger _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public event EventHandler<DownloadEventArgs> DownloadEventHandler;

        /// <summary>
        /// Only the base _configuration is set, because this class has no configuration field of
        /// its own.
        /// </summary>
        public void Connect(string portName, ProtocolConfiguration configuration)
        {
            _configuration = configuration;

            // Expect endpoints as IP-address:port-number
            Uri endpoint;
            // portName is read as host:port by parsing it as an http URI. For example,
            // "devicehost:5000" gives Host devicehost and Port 5000, and without a port the URI
            // default of 80 applies.
            Uri.TryCreate(string.Format("http://{0}", portName), UriKind.Absolute, out endpoint);

            try
            {
                _protocol = new ProtocolOverIp(endpoint.Host, endpoint.Port, configuration);
                _protocol.ConnectionClosed += _protocol_ConnectionClosed;
                _protocol.NotificationReceived += _protocol_NotificationReceived;
                // Unlike the serial device, every handler, including PropertyChanged and
                // DownloadEventHandler, is attached before Startup.
                _protocol.PropertyChanged += _protocol_PropertyChanged;
                _protocol.DownloadEventHandler += _protocol_DownloadEventHandler;
                _protocol.Startup();
            }
            catch (Exception)
            {
                _protocol?.Dispose();
                _protocol = null;
                throw;
            }
        }

        public void Disconnect()
        {
            // Only shuts the protocol down; the object remains until Dispose.
            _protocol?.Shutdown();
        }

        public void Dispose()
        {
            _protocol?.Dispose();
            _protocol = null;
        }

        private void _protocol_NotificationReceived(object sender, AbstractProtocol.NotificationEventArgs e)
        {
            _log.Debug("NotificationReceived");
            switch (e.Notification.PayloadCase)
            {
                case MNotification.PayloadOneofCase.Info:
                    OnNotification(NotificationType.Info, e.Notification.Info.Text);
                    break;
                case MNotification.PayloadOneofCase.Warning:
                    OnNotification(NotificationType.Warning, e.Notification.Warning.Text);
                    break;
                case MNotification.PayloadOneofCase.Error:
                    OnNotification(NotificationType.Error, e.Notification.Error.Text);
                    break;
                case MNotification.PayloadOneofCase.Methodstate:
                    break;
                case MNotification.PayloadOneofCase.None:
                default:
                    _log.Debug("Received unknown notification");
                    break;
            }
        }

        private void _protocol_DownloadEventHandler(object sender, DownloadEventArgs e)
        {
            // Re-raises the protocol's download progress with this device as the sender.
            DownloadEventHandler?.Invoke(this, e);
        }

        private void _protocol_ConnectionClosed(object sender, EventArgs e)
        {
            // Same teardown as the serial device: detach, dispose and clear, then announce
            // IsConnected.
            _protocol.ConnectionClosed -= _protocol_ConnectionClosed;
            _protocol.NotificationReceived -= _protocol_NotificationReceived;
            _protocol?.Dispose();
            _protocol = null;
            RaisePropertyChanged("IsConnected");
        }
    }
}
