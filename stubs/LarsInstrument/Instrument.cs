// Stands in for an analytical instrument that serves the LARS protocol on its USB service line, in the line form the
// instrument client stand-in (stubs/Lance, LarsComClient) speaks: each request line "command[ argument]" is answered
// with one line "OK[ payload]" or "ERR message". The instrument keeps its identity, its service state, the report
// files its tests write into its application folder and its properties, and computes every answer from them.
namespace LarsInstrument
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class Instrument
    {
        public const string NoService = "NO_SERVICE";
        public const string ReadyForService = "READY_FOR_SERVICE";
        public const string ServiceInProgress = "SERVICE_IN_PROGRESS";
        public const string ReportsAvailable = "REPORTS_AVAILABLE";
        public const string ApplicationFolderProperty = "applicationfolder.lars";

        private readonly object _lock = new object();
        private bool _session;

        public string InstrumentType { get; set; } = "DX40";

        public string InstrumentInterface { get; set; } = "USB";

        public string InstrumentFamily { get; set; } = "Density";

        /// <summary>
        /// The serial numbers of the instrument's modules, the main unit's first.
        /// </summary>
        public List<string> ModuleSerialNumbers { get; } = new List<string> { "B123456789" };

        /// <summary>
        /// Whether service through the USB line is enabled on the instrument's setup screen.
        /// </summary>
        public bool ServiceEnabled { get; set; } = true;

        public string ServiceState { get; private set; } = NoService;

        /// <summary>
        /// The user named when the service was entered.
        /// </summary>
        public string Technician { get; private set; }

        public Dictionary<string, string> Properties { get; } = new Dictionary<string, string>
        {
            [ApplicationFolderProperty] = "/SD Card/application/lars/"
        };

        /// <summary>
        /// The files on the instrument, by their full path.
        /// </summary>
        public Dictionary<string, byte[]> Files { get; } = new Dictionary<string, byte[]>();

        public List<string> ReceivedLines { get; } = new List<string>();

        /// <summary>
        /// The technician starts the service on the instrument's screen after the program entered it.
        /// </summary>
        public void StartService()
        {
            Change(ReadyForService, ServiceInProgress);
        }

        /// <summary>
        /// A test run on the instrument during the service writes its report into the application folder.
        /// </summary>
        public void RunTest(string reportName, byte[] report)
        {
            lock (_lock)
            {
                if (ServiceState != ServiceInProgress)
                {
                    throw new InvalidOperationException("No service in progress.");
                }

                Files[Properties[ApplicationFolderProperty] + reportName] = report;
            }
        }

        /// <summary>
        /// The technician ends the service on the instrument: its reports are ready to be fetched.
        /// </summary>
        public void EndService()
        {
            Change(ServiceInProgress, ReportsAvailable);
        }

        /// <summary>
        /// The instrument is switched off and on again: the session with the program is gone.
        /// </summary>
        public void Restart()
        {
            lock (_lock)
            {
                _session = false;
            }
        }

        /// <summary>
        /// The answer line to one request line.
        /// </summary>
        public string Answer(string line)
        {
            lock (_lock)
            {
                ReceivedLines.Add(line);
                int blank = line.IndexOf(' ');
                string command = blank < 0 ? line : line.Substring(0, blank);
                string argument = blank < 0 ? null : line.Substring(blank + 1);
                if (command != "openSession" && !_session)
                {
                    return "ERR no session open";
                }

                switch (command)
                {
                    case "openSession":
                        _session = true;
                        return "OK";
                    case "closeSession":
                        _session = false;
                        return "OK";
                    case "getInstrumentInfo":
                        return "OK " + string.Join("|", InstrumentType, InstrumentInterface, InstrumentFamily, string.Join(",", ModuleSerialNumbers));
                    case "getServiceState":
                        return "OK " + ServiceState;
                    case "enterService":
                        if (!ServiceEnabled || ServiceState != NoService || string.IsNullOrWhiteSpace(argument))
                        {
                            return "OK false";
                        }

                        ServiceState = ReadyForService;
                        Technician = argument;
                        return "OK true";
                    case "leaveService":
                        if (ServiceState == NoService)
                        {
                            return "OK false";
                        }

                        ServiceState = NoService;
                        Technician = null;
                        return "OK true";
                    case "getListOfReports":
                        string folder = Properties[ApplicationFolderProperty];
                        return ("OK " + string.Join("|", Files.Keys.Where(path => path.StartsWith(folder, StringComparison.Ordinal))
                            .Select(path => path.Substring(folder.Length)).OrderBy(name => name, StringComparer.Ordinal))).TrimEnd();
                    case "getProperty":
                        string value;
                        return argument != null && Properties.TryGetValue(argument, out value) ? "OK " + value : "ERR unknown property " + argument;
                    case "getFile":
                        byte[] content;
                        return argument != null && Files.TryGetValue(argument, out content) ? "OK " + Convert.ToBase64String(content) : "ERR no file " + argument;
                    default:
                        return "ERR unknown command " + command;
                }
            }
        }

        private void Change(string from, string to)
        {
            lock (_lock)
            {
                if (ServiceState != from)
                {
                    throw new InvalidOperationException("The instrument is in " + ServiceState + ", not in " + from + ".");
                }

                ServiceState = to;
            }
        }
    }
}
