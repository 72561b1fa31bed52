// Stand-in for the maker's LarsComClient (PRIRONOR.Lance.Platform.Services), the client of a LARS instrument on a
// (USB) serial port, with the members this project calls. The maker's wire protocol can't be had, so this client
// speaks a plain line protocol of its own: each request is one line "command[ argument]", each answer one line
// "OK[ payload]" or "ERR message". Payloads: instrument info "type|interface|family|serial1,serial2,...", report
// lists "name1|name2|...", files in base64, service states by name.
using System;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text;

namespace PRIRONOR.Lance.Platform.Services
{
    /// <summary>
    /// Opens a serial port to the instrument and sends it one request at a time.
    /// </summary>
    public class LarsComClient
    {
        public enum LarsProtocol
        {
            LARS
        }

        private SerialPort _port;

        /// <summary>
        /// Seconds to wait for each answer.
        /// </summary>
        public int Timeout { get; set; } = 10;

        /// <summary>
        /// Opens the port the uri names, e.g. com:\\COM3 (or com:\\/dev/ttyACM0).
        /// </summary>
        public void start(Uri uri, LarsProtocol protocol)
        {
            string name = uri.OriginalString.Substring(uri.Scheme.Length + 1);
            if (name.StartsWith(@"\\") || name.StartsWith("//"))
            {
                name = name.Substring(2);
            }

            var port = new SerialPort(name, 115200)
            {
                NewLine = "\n",
                Encoding = Encoding.UTF8,
                ReadTimeout = Timeout * 1000,
                WriteTimeout = Timeout * 1000
            };
            port.Open();
            _port = port;
        }

        public void stop()
        {
            _port?.Close();
            _port = null;
        }

        public void openSession()
        {
            Request("openSession", null);
        }

        public void closeSession()
        {
            Request("closeSession", null);
        }

        public InstrumentInfo getInstrumentInfo()
        {
            string[] fields = Request("getInstrumentInfo", null).Split('|');
            if (fields.Length != 4)
            {
                throw new InvalidDataException("Malformed instrument info: " + string.Join("|", fields));
            }

            return new InstrumentInfo
            {
                instrumentType = fields[0],
                instrumentInterface = fields[1],
                instrumentFamily = fields[2],
                modules = fields[3].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(serialNumber => new ModuleInfo { moduleSerialNumber = serialNumber })
                    .ToArray()
            };
        }

        public ServiceState getServiceState()
        {
            return (ServiceState)Enum.Parse(typeof(ServiceState), Request("getServiceState", null));
        }

        public bool enterService(string userName)
        {
            return bool.Parse(Request("enterService", userName));
        }

        public bool leaveService()
        {
            return bool.Parse(Request("leaveService", null));
        }

        public string[] getListOfReports()
        {
            return Request("getListOfReports", null).Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
        }

        public string getProperty(string path)
        {
            return Request("getProperty", path);
        }

        public byte[] getFile(string fileName)
        {
            return Convert.FromBase64String(Request("getFile", fileName));
        }

        /// <summary>
        /// Sends one request line and returns the payload of the answer.
        /// </summary>
        private string Request(string command, string argument)
        {
            if (_port == null)
            {
                throw new InvalidOperationException("The client is not started.");
            }

            _port.WriteLine(argument == null ? command : command + " " + argument);
            string answer = _port.ReadLine().TrimEnd('\r');
            if (answer == "OK" || answer.StartsWith("OK "))
            {
                return answer.Length > 3 ? answer.Substring(3) : string.Empty;
            }

            throw new IOException(command + " failed: " + (answer.StartsWith("ERR ") ? answer.Substring(4) : answer));
        }
    }
}
