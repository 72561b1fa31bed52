// Stand-in for the checkweigher: its LAN command port (one JSON object a line, CRLF-terminated: Command, Args, Token
// in; ResponseToCommand, ResponseData out) and its FTP file store (folder HMI). It writes its device data, as-found
// and as-left copies of its configuration, test orders and order results into the store from its own state, and
// logs a client in when the response code fits its serial number, the challenge, its secret and an access level.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Checkweigher
{
    public sealed class Instrument : IDisposable
    {
        private static readonly string[] AccessLevels = { "Service1", "Service2", "Service3" };

        private readonly TcpListener _listener;
        private readonly FileStore _fileStore;
        private readonly Dictionary<string, string> _orders = new Dictionary<string, string>();

        /// <summary>
        /// Listens on 127.0.0.1 at the given ports; its store is a new temporary folder.
        /// </summary>
        public Instrument(string serialNumber, string model, int commandPort = 9002, int ftpPort = 21)
        {
            SerialNumber = serialNumber;
            Model = model;
            Root = Path.Combine(Path.GetTempPath(), "checkweigher-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(Hmi, "Config"));
            _fileStore = new FileStore(Root, ftpPort);
            _listener = new TcpListener(IPAddress.Loopback, commandPort);
            _listener.Start();
            Task.Run(AcceptAsync);
        }

        public string SerialNumber { get; set; }

        public string Model { get; set; }

        /// <summary>
        /// The secret the checkweigher shares with the service program.
        /// </summary>
        public string Secret { get; set; } = "<SECRET_PLACEHOLDER>";

        /// <summary>
        /// The lanes: their names, and how far each one weighs off (in g), which the order results report.
        /// </summary>
        public IDictionary<string, double> Lanes { get; } = new Dictionary<string, double> { { "Lane 1", 0.0 } };

        public string Root { get; }

        /// <summary>
        /// The folder the FTP user sees as /HMI: Config holds the checkweigher's configuration.
        /// </summary>
        public string Hmi => Path.Combine(Root, "HMI");

        /// <summary>
        /// The access level of the client logged in, null while none is.
        /// </summary>
        public string LoggedInLevel { get; private set; }

        /// <summary>
        /// The results the client confirmed.
        /// </summary>
        public IList<string> ConfirmedResults { get; } = new List<string>();

        /// <summary>
        /// The access level the response code grants for the request code, null for none.
        /// </summary>
        public string AccessLevelFor(string requestCode, string responseCode)
        {
            return AccessLevels.FirstOrDefault(level => Md5(SerialNumber + requestCode + Secret + "@" + level).Substring(0, 8) == responseCode);
        }

        /// <summary>
        /// The operator runs the orders handed to the checkweigher: each gets its result file.
        /// </summary>
        public void RunOrders()
        {
            foreach (var order in _orders.Where(order => order.Value == null).ToList())
            {
                var orderId = (string)XDocument.Load(Path.Combine(Hmi, order.Key)).Root.Element("OrderId");
                string resultPath = Path.Combine("MiraCal", "Results", Path.GetFileName(order.Key));
                Directory.CreateDirectory(Path.Combine(Hmi, "MiraCal", "Results"));
                new XDocument(new XElement("Result", new XElement("OrderId", orderId), new XElement("SerialNumber", SerialNumber),
                        Lanes.Select(lane => new XElement("Lane", new XElement("Text", lane.Key), new XElement("Deviation", lane.Value)))))
                    .Save(Path.Combine(Hmi, resultPath));
                _orders[order.Key] = resultPath;
            }
        }

        public void Dispose()
        {
            _listener.Stop();
            _fileStore.Stop();
            Directory.Delete(Root, true);
        }

        private async Task AcceptAsync()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await _listener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return;
                }

                _ = Task.Run(() => Serve(client));
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            using (var reader = new StreamReader(stream, new UTF8Encoding(false)))
            {
                try
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        var command = JObject.Parse(line);
                        var args = command["Args"]?.ToObject<Dictionary<string, string>>() ?? new Dictionary<string, string>();
                        Dictionary<string, string> data;
                        lock (_orders)
                        {
                            data = Execute((string)command["Command"], args);
                        }

                        string response = JsonConvert.SerializeObject(new { ResponseToCommand = (string)command["Command"], ResponseData = data }) + "\r\n";
                        byte[] bytes = Encoding.UTF8.GetBytes(response);
                        stream.Write(bytes, 0, bytes.Length);
                    }
                }
                catch (IOException)
                {
                }
            }
        }

        private Dictionary<string, string> Execute(string command, Dictionary<string, string> args)
        {
            var data = new Dictionary<string, string>();
            switch (command)
            {
                case "LOGIN":
                    LoggedInLevel = AccessLevelFor(args["challengeCode"], args["responseCode"]);
                    data["loginResult"] = LoggedInLevel == null ? "FAILED" : "OK";
                    data["token"] = LoggedInLevel == null ? "" : Guid.NewGuid().ToString("N");
                    break;
                case "LOGOUT":
                    LoggedInLevel = null;
                    break;
                case "PREPARE":
                    if (Arg(args, "deviceInfo") == "yes")
                    {
                        WriteDeviceInfo();
                    }

                    if (Arg(args, "asFound") == "yes")
                    {
                        data["asFoundFolder"] = CopyConfiguration("AsFound");
                    }

                    break;
                case "FINALIZE":
                    if (Arg(args, "asLeft") == "yes")
                    {
                        data["asLeftFolder"] = CopyConfiguration("AsLeft");
                    }

                    break;
                case "MIRACALORDERFAKE":
                    data["orderPath"] = WriteTestOrder(args["orderId"]);
                    break;
                case "MIRACALORDER":
                    if (IsOrderForThis(args["orderPath"]))
                    {
                        _orders[args["orderPath"]] = null;
                        data["resultPath"] = Path.Combine("MiraCal", "Results", Path.GetFileName(args["orderPath"]));
                    }

                    break;
                case "MIRACALRESULT":
                    string result;
                    if (_orders.TryGetValue(args["order"], out result) && result != null)
                    {
                        data["resultPath"] = result;
                    }

                    break;
                case "MIRACALRESULTCONFIRM":
                    ConfirmedResults.Add(args["resultPath"]);
                    data["txtResultFile"] = Path.ChangeExtension(args["resultPath"], ".txt");
                    break;
                default:
                    data["error"] = "Unknown command";
                    break;
            }

            return data;
        }

        private static string Arg(Dictionary<string, string> args, string name)
        {
            string value;
            return args.TryGetValue(name, out value) ? value : null;
        }

        private void WriteDeviceInfo()
        {
            Directory.CreateDirectory(Path.Combine(Hmi, "LarsIII"));
            new XDocument(new XElement("LarsIIIDeviceInfo",
                    new XElement("SerialNumber", SerialNumber),
                    new XElement("Model", Model),
                    new XElement("PhysicalLanes", Lanes.Count),
                    new XElement("Lanes", Lanes.Keys.Select((text, index) => new XElement("Lane", new XElement("Index", index + 1), new XElement("Text", text), new XElement("WeightUnit", "g"))))))
                .Save(Path.Combine(Hmi, "LarsIII", "DeviceInfo.xml"));
        }

        /// <summary>
        /// Copies the configuration into LarsIII\{name}, replacing an earlier copy, and gives that folder.
        /// </summary>
        private string CopyConfiguration(string name)
        {
            string folder = Path.Combine("LarsIII", name);
            string target = Path.Combine(Hmi, folder);
            if (Directory.Exists(target))
            {
                Directory.Delete(target, true);
            }

            string source = Path.Combine(Hmi, "Config");
            foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
            {
                string copy = Path.Combine(target, "Config", file.Substring(source.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }

            return folder;
        }

        private string WriteTestOrder(string orderId)
        {
            string orderPath = Path.Combine("MiraCal", orderId + ".xml");
            Directory.CreateDirectory(Path.Combine(Hmi, "MiraCal"));
            new XDocument(new XElement("Order", new XElement("OrderId", orderId), new XElement("SerialNumber", SerialNumber),
                    new XElement("ExpirationDate", XmlDate(DateTime.Now.AddDays(30)))))
                .Save(Path.Combine(Hmi, orderPath));
            return orderPath;
        }

        private bool IsOrderForThis(string orderPath)
        {
            string file = Path.Combine(Hmi, orderPath);
            return File.Exists(file) && (string)XDocument.Load(file).Root.Element("SerialNumber") == SerialNumber;
        }

        private static string XmlDate(DateTime date) => System.Xml.XmlConvert.ToString(date, System.Xml.XmlDateTimeSerializationMode.RoundtripKind);

        private static string Md5(string text)
        {
            using (var md5 = MD5.Create())
            {
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("X2")));
            }
        }
    }
}
