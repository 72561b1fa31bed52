/*
 * Wraps one replaceable, transport-specific device object behind a single IDevice surface that
 * outlives connections. Connect chooses the transport from the text before the first colon and
 * disposes the object it replaces. It also forwards the inner object's PropertyChanged through
 * ObservableObject, so bindings on this wrapper see IsConnected and IsEnabled changes. Every other
 * operation and both events pass straight to the inner object. They throw
 * InvalidOperationException while there is none: before Connect, after Disconnect or Dispose, or
 * after a failed Connect. The namespace also holds hex and text formatting for byte buffers, event
 * argument types, a pluggable logger source and plain data holders.
 */
namespace ServiceInterface
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    using ServiceInterface.Proto;

    public class Device
        : ObservableObject,
          IDevice
    {
        /// <summary>
        /// Null until a Connect succeeds, and null again after Disconnect, Dispose or a failed
        /// Connect. The three properties below report false or null in that state instead of
        /// throwing.
        /// </summary>
        private IDevice _implementation;

        public bool IsConnected => _implementation != null && _implementation.IsConnected;

        public bool IsEnabled => _implementation != null && _implementation.IsEnabled;

        public byte[] SessionToken => _implementation?.SessionToken;

        /// <summary>
        /// Handlers are attached to the current inner object, not kept here. They are lost when
        /// Connect replaces that object or Disconnect disposes it, so subscribers must attach again
        /// after each successful Connect. Removing a handler while there is no inner object throws
        /// rather than doing nothing.
        /// </summary>
        public event EventHandler<DownloadEventArgs> DownloadEventHandler
        {
            add
            {
                if (_implementation == null)
                {
                    throw new InvalidOperationException();
                }

                _implementation.DownloadEventHandler += value;
            }

            remove
            {
                if (_implementation == null)
                {
                    throw new InvalidOperationException();
                }

                _implementation.DownloadEventHandler -= value;
            }
        }

        /// <summary>
        /// Subscriptions follow the same rule as DownloadEventHandler: they live on the inner
        /// object and must be renewed after each reconnect.
        /// </summary>
        public event EventHandler<NotificationEventArgs> NotificationReceived
        {
            add
            {
                if (_implementation == null)
                {
                    throw new InvalidOperationException();
                }

                _implementation.NotificationReceived += value;
            }

            remove
            {
                if (_implementation == null)
                {
                    throw new InvalidOperationException();
                }

                _implementation.NotificationReceived -= value;
            }
        }

        /// <summary>
        /// Splits connectionString at its first colon into a transport mode and a device name.
        /// "com:COM3" gives mode "com" and name "COM3", and "prpc:a:b" gives "prpc" and "a:b",
        /// because later colons stay in the name. With no colon, both parts are the whole string. A
        /// second call is refused only while the current inner object reports IsEnabled.
        /// </summary>
        public void Connect(string connectionString, ProtocolConfiguration configuration)
        {
            var separatorIndex = connectionString.IndexOf(":");
            var mode = separatorIndex < 0 ? connectionString : connectionString.Substring(0, separatorIndex);
            var deviceName = separatorIndex < 0 ? connectionString : connectionString.Substring(separatorIndex + 1);

            if (_implementation != null && _implementation.IsEnabled)
            {
                throw new InvalidOperationException();
            }

            var previous = _implementation;

            if (mode == "com")
            {
                _implementation = new ProtobufDeviceOverSerial();
            }
            else if (mode == "prpc")
            {
                _implementation = new ProtobufDeviceOverIP();
            }

            // Unsubscribing before disposing stops late PropertyChanged events from the discarded
            // object from being re-raised by this wrapper.
            if (previous != null && previous != _implementation)
            {
                previous.PropertyChanged -= _implementation_PropertyChanged;
                previous.Dispose();
            }

            _implementation.PropertyChanged += _implementation_PropertyChanged;
            // On any connect failure the new object is disposed and dropped, leaving the wrapper
            // with no inner object. The bare throw then rethrows the original exception with its
            // stack trace intact.
            try
            {
                _implementation.Connect(deviceName, configuration);
            }
            catch (Exception)
            {
                _implementation?.Dispose();
                _implementation = null;
                throw;
            }
        }

        public void Disconnect()
        {
            if (_implementation == null)
            {
                throw new InvalidOperationException();
            }

            _implementation.Disconnect();
            _implementation.PropertyChanged -= _implementation_PropertyChanged;
            _implementation.Dispose();
            _implementation = null;
            // These are raised only after _implementation is null, because from then on both
            // properties read false and the disposed inner object can no longer announce the
            // change itself.
            RaisePropertyChanged(nameof(IsConnected));
            RaisePropertyChanged(nameof(IsEnabled));
        }

        /// <summary>
        /// Re-raises under the same property name with this wrapper as sender, so listeners bound
        /// to Device see changes reported by the inner object.
        /// </summary>
        private void _implementation_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(e.PropertyName);
        }

        /// <summary>
        /// Unlike Disconnect, this neither calls Disconnect on the inner object nor raises property
        /// changes. It only disposes and forgets the object, and repeated calls do nothing more.
        /// </summary>
        public void Dispose()
        {
            _implementation?.Dispose();
            _implementation = null;
        }

        public IInstrumentInfo GetInstrumentInfo()
        {
            if (_implementation == null)
            {
                throw new InvalidOperationException();
            }

            return _implementation.GetInstrumentInfo();
        }

        public void OpenSession()
        {
            if (_implementation == null)
            {
                throw new InvalidOperationException();
            }

            _implementation.OpenSession();
        }

        public void CloseSession()
        {
            if (_implementation == null)
            {
                throw new InvalidOperationException();
            }

            _implementation.CloseSession();
        }

        public void EnterService(string username)
        {
            if (_implementation == null)
            {
                throw new InvalidOperationException();
            }

            _implementation.EnterService(username);
        }

        public void LeaveService()
        {
            if (_implementation == null)
            {
                throw new InvalidOperationException();
            }

            _implementation.LeaveService();
        }

        public IMethod ExecuteMethod(string method, string comment)
        {
            if (_implementation == null)
            {
                throw new InvalidOperationException();
            }

            return _implementation.ExecuteMethod(method, comment);
        }

        public IEnumerable<string> GetListOfFiles(DeviceFileSystem fileSystem)
        {
            if (_implementation == null)
            {
                throw new InvalidOperationException();
            }

            return _implementation.GetListOfFiles(fileSystem);
        }

        public void PullFile(DeviceFileSystem fileSystem, string fileName, string localPath)
        {
            if (_implementation == null)
            {
                throw new InvalidOperationException();
            }

            _implementation.PullFile(fileSystem, fileName, localPath);
        }

        public void PushFile(DeviceFileSystem fileSystem, string fileName, string localPath)
        {
            if (_implementation == null)
            {
                throw new InvalidOperationException();
            }

            _implementation.PushFile(fileSystem, fileName, localPath);
        }

        public void DeleteFile(DeviceFileSystem fileSystem, string fileName)
        {
            if (_implementation == null)
            {
                throw new InvalidOperationException();
            }

            _implementation.DeleteFile(fileSystem, fileName);
        }

        public void InitiatBackup(DeviceFileSystem fileSystem, string fileName)
        {
            if (_implementation == null)
            {
                throw new InvalidOperationException();
            }

            _implementation.InitiatBackup(fileSystem, fileName);
        }

        public void FinalizeRestore(DeviceFileSystem fileSystem, string fileName)
        {
            if (_implementation == null)
            {
                throw new InvalidOperationException();
            }

            _implementation.FinalizeRestore(fileSystem, fileName);
        }

        public IEnumerable<string> GetListOfProperties()
        {
            if (_implementation == null)
            {
                throw new InvalidOperationException();
            }

            return _implementation.GetListOfProperties();
        }

        public void StartSoftwareUpdate(string fileName)
        {
            if (_implementation == null)
            {
                throw new InvalidOperationException();
            }

            _implementation.StartSoftwareUpdate(fileName);
        }

        public object GetProperty(string path)
        {
            if (_implementation == null)
            {
                throw new InvalidOperationException();
            }

            return _implementation.GetProperty(path);
        }

        public void SetProperty(string path, object value)
        {
            if (_implementation == null)
            {
                throw new InvalidOperationException();
            }

            _implementation.SetProperty(path, value);
        }
    }

    internal class FormatHelper
    {
        /// <summary>
        /// Renders length bytes from offset as uppercase two-digit hex, a space, then the same
        /// bytes as ASCII text. Each run of control or other non-printable characters collapses to
        /// one dot, and bytes above 0x7F decode as '?'. Example: { 0x41, 0x00, 0x01, 0x42 } gives
        /// "41000142 A.B", so the text part can be shorter than length.
        /// </summary>
        public static string Format(byte[] buffer, int offset, int length)
        {
            var ascii = System.Text.RegularExpressions.Regex.Replace(
                System.Text.Encoding.ASCII.GetString(buffer, offset, length), @"\p{C}+", ".");
            var hex = string.Concat(
                buffer.Skip(offset).Take(length).Select(b => b.ToString("X2")));
            return hex + " " + ascii;
        }

        /// <summary>
        ///     Converts the given <see cref="T:System.Byte[]" /> array from byte formatting to
        ///     HEX character representation e.g. { 0xF, 0xE } --> { '0', 'f', '0', 'e' }.
        /// </summary>
        /// <param name="bytes">
        ///     The byte array containing the bytes to convert.
        /// </param>
        /// <returns>A byte array containing HEX characters only.</returns>
        public static byte[] BytesToHex(byte[] bytes)
        {
            // Emits two bytes per input byte, high nibble first, so the result is exactly twice as
            // long as the input; an empty input gives an empty array.
            var hex = new List<byte>();

            foreach (var _byte in bytes)
            {
                hex.Add(HighNibbleToHex(_byte));
                hex.Add(LowNibbleToHex(_byte));
            }

            return hex.ToArray();
        }

        /// <summary>
        /// Helper to transform the four high bits of the given byte (range 0x00 - 0x0F) to their HEX
        /// representation character.
        /// </summary>
        /// <param name="b">The byte containing the nibble to convert.</param>
        /// <returns>
        /// A byte containing the ASCII representation of the high nibble of the given byte
        /// parameter.
        /// </returns>
        private static byte HighNibbleToHex(byte b)
        {
            return _nibbleToHex[(b >> 4) & 0x0F];
        }

        /// <summary>
        /// Helper to transform the four low bits of the given byte (range 0x00 - 0x0F) to their HEX representation
        /// character.
        /// </summary>
        /// <param name="b">The byte containing the nibble to convert.</param>
        /// <returns>
        /// A byte containing the ASCII representation of the lower nibble of the given byte parameter.
        /// </returns>
        private static byte LowNibbleToHex(byte b)
        {
            return _nibbleToHex[b & 0x0F];
        }

        /// <summary>
        /// Sixteen entries indexed by nibble value. Both helpers mask with 0x0F, so the index
        /// always falls in 0 to 15.
        /// </summary>
        private static readonly byte[] _nibbleToHex = { 48, 49, 50, 51, 52, 53, 54, 55, 56, 57, 97, 98, 99, 100, 101, 102 };
    }

    public class NotificationEventArgs : EventArgs
    {
        /// <summary>
        /// Setters are internal, so only this assembly fills these arguments while consumers just
        /// read them.
        /// </summary>
        public NotificationType Type { get; internal set; }
        public string Text { get; internal set; }
    }

    public class DownloadEventArgs : EventArgs
    {
        public DownloadState State { get; internal set; }

        public string Filename { get; internal set; }

        public long Size { get; internal set; }
    }

    public class MethodStateEventArgs : EventArgs
    {
        public MethodState State { get; internal set; }    
    }


    /// <summary>
    /// Discards every message, letting callers log without null checks when no provider is set.
    /// </summary>
    internal class NullLogger : ILogger
    {
        public void Debug(object message)
        {
        }

        public void Debug(object message, Exception exception)
        {
        }
    }

    public static class LogManager
    {
        public delegate ILogger LoggerProvider(Type type);

        /// <summary>
        /// Affects only later GetLogger calls. Loggers handed out earlier, such as those a Method
        /// caches at construction, keep what they received. Passing null brings back NullLogger for
        /// later calls.
        /// </summary>
        public static void SetProvider(LoggerProvider provider)
        {
            _provider = provider;
        }

        /// <summary>
        /// Asks the provider on every call rather than caching; without a provider it returns a
        /// fresh NullLogger each time.
        /// </summary>
        internal static ILogger GetLogger(Type type)
        {
            if (_provider != null)
            {
                return _provider(type);
            }

            return new NullLogger();
        }

        private static LoggerProvider _provider;
    }

    public abstract class ObservableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills propertyName with the calling member's name when the argument is
        /// omitted; Device passes explicit names instead.
        /// </summary>
        protected void RaisePropertyChanged(
            [System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// A null property name follows the INotifyPropertyChanged convention that all properties
        /// may have changed.
        /// </summary>
        protected void RaiseAllPropertiesChanged()
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(null));
        }
    }

    internal class InstrumentInfo : IInstrumentInfo
    {
        public string Name { get; set; }

        public string Family { get; set; }

        public string Type { get; set; }

        public string Interface { get; set; }

        public IEnumerable<IModuleInfo> ModuleInfos { get; set; }
    }

    internal class MethodResult : IMethodResult
    {
        public string FileName { get; }

        /// <summary>
        /// Holds one result file name reported by the device, as built by Method.GetResults.
        /// </summary>
        public MethodResult(string fileName)
        {
            FileName = fileName;
        }
    }

    internal class ModuleInfo : IModuleInfo
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string SerialNumber { get; set; }

        public string SoftwareVersion { get; set; }

        public string HardwareVersion { get; set; }
    }
}
