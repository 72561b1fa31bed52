// Stands in for an Aquarius titrator (EVA) in service mode: the instrument with its terminal and the modules
// attached to it (dDrive burette drives with their burettes, dSens sensors, dPump pumps), each with its serial
// number and usage counters as properties, its service dates (following the service life written to it) and contact,
// and the service methods the tool starts. The piston force test measures the force of the drive the tool's input
// file names against the limits of the tool's limits file and writes its result as a pdkdb file; a method the
// instrument does not know writes no result.
namespace ProtobufInstrument
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Xml;

    using Evteto;
    using Google.Protobuf.WellKnownTypes;

    public class Aquarius : Instrument
    {
        public const string SerialNumberProperty = "Setup.Device.InstrumentSNR";
        public const string ModelTypeProperty = "Setup.Device.InstrumentType";
        public const string FirmwareProperty = "Setup.Device.InstrumentFW";
        public const string PistonForceMethod = "SANTidDrFTPF";

        private int _resultFiles;

        public Aquarius(string model, string serialNumber, string firmware)
            : base(new MInstrumentInfo { InstrumentName = "Aquarius", InstrumentFamily = "Titrator", InstrumentType = model })
        {
            Info.Modules.Add(new MModuleInfo { ModuleId = 1, ModuleName = "Instrument", ModuleSerialNumber = serialNumber, ModuleVersionSw = firmware });
            Properties[SerialNumberProperty] = new MProperty { ValueString = serialNumber };
            Properties[ModelTypeProperty] = new MProperty { ValueString = model };
            Properties[FirmwareProperty] = new MProperty { ValueString = firmware };
            Properties["Service.Paired.InstrumentSNR"] = new MProperty { ValueString = serialNumber };
            Properties["Service.Paired.InstrumentType"] = new MProperty { ValueString = model };
            Properties["Service.LastDate"] = new MProperty { ValueDatetime = Timestamp.FromDateTime(new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc)) };
            Properties["Service.NextDate"] = new MProperty { ValueDatetime = Timestamp.FromDateTime(new DateTime(2021, 1, 1, 0, 0, 0, DateTimeKind.Utc)) };
            // The days from the last service to the next one, and who serviced it.
            Properties["Service.ServiceLife"] = new MProperty { ValueInt32 = (Properties["Service.NextDate"].ValueDatetime.ToDateTime() - Properties["Service.LastDate"].ValueDatetime.ToDateTime()).Days };
            Properties["Service.Contact"] = new MProperty { ValueString = string.Empty };
            Properties["Service.InitialOperation"] = new MProperty { ValueDatetime = Properties["Service.LastDate"].ValueDatetime };
            Properties["FactoryReset"] = new MProperty { ValueBoolean = false };
            Properties["Device.MagStirrer.RotationNumber"] = new MProperty { ValueInt32 = 0 };
            Properties["Device.MagStirrer.UsageTime"] = new MProperty { ValueInt32 = 0 };
            foreach (var module in new[] { "DDrive", "Burette", "Sensor", "Pump", "CoulometerElectrode" })
            {
                Properties[$"Device.{module}.Number"] = new MProperty { ValueInt32 = 0 };
            }

            MethodWork = Run;
        }

        /// <summary>
        /// The piston force each drive pushes with, in newton, by the drive's serial number.
        /// </summary>
        public IDictionary<string, decimal> PistonForces { get; } = new Dictionary<string, decimal>();

        public void AddTerminal(string serialNumber, string firmware)
        {
            Info.Modules.Add(new MModuleInfo { ModuleId = Info.Modules.Count + 1, ModuleName = "Terminal", ModuleSerialNumber = serialNumber, ModuleVersionSw = firmware });
            Properties["Setup.Device.TerminalSNR"] = new MProperty { ValueString = serialNumber };
        }

        /// <summary>
        /// A dDrive with a burette of the given volume on it; the drive pushes with 200 N.
        /// </summary>
        public void AddDDrive(string serialNumber, string firmware, string buretteSerialNumber, int buretteVolume)
        {
            var number = AddModule("DDrive", "dDrive", serialNumber, firmware,
                "PistonStrokeCounter", "PistonBlockedCounter", "PistonMotorCounter", "ValveMoveCounter", "ValveBlockedCounter", "PistonStrokeCounterHighTemp");
            PistonForces[serialNumber] = 200m;
            AddModule("Burette", "Burette", buretteSerialNumber, string.Empty,
                "ValveMoveCounter", "ValveBlockedCounter", "PistonStrokeCounter", "PistonBlockedCounter");
            Properties[$"Device.Burette{number}.Volume"] = new MProperty { ValueInt32 = buretteVolume };
        }

        public void AddSensor(string serialNumber, string firmware)
        {
            // The sensor counts its active time in hours with decimals.
            var number = AddModule("Sensor", "Sensor", serialNumber, firmware);
            Properties[$"Device.Sensor{number}.ActiveTime"] = new MProperty { ValueDouble = 0 };
        }

        public void AddPump(string serialNumber, string firmware)
        {
            AddModule("Pump", "Pump", serialNumber, firmware, "PumpCounter", "DrainCounter", "PumpTime", "DrainTime", "PumpMaxTime", "DrainMaxTime");
        }

        /// <summary>
        /// Registers the next module of a kind: its count, serial number and counters (all zero) as
        /// properties and its module info. Returns the module's number within its kind.
        /// </summary>
        private int AddModule(string kind, string moduleInfoName, string serialNumber, string firmware, params string[] counters)
        {
            var number = Properties[$"Device.{kind}.Number"].ValueInt32 + 1;
            Properties[$"Device.{kind}.Number"] = new MProperty { ValueInt32 = number };
            Properties[$"Device.{kind}{number}.SerialNumber"] = new MProperty { ValueString = serialNumber };
            foreach (var counter in counters)
            {
                Properties[$"Device.{kind}{number}.{counter}"] = new MProperty { ValueInt32 = 0 };
            }

            Info.Modules.Add(new MModuleInfo { ModuleId = Info.Modules.Count + 1, ModuleName = moduleInfoName, ModuleSerialNumber = serialNumber, ModuleVersionSw = firmware });
            return number;
        }

        /// <summary>
        /// A service life written counts its days from the day it is written: that day becomes the last service, and the
        /// next one lies that many days on.
        /// </summary>
        protected override bool Set(string path, MProperty value)
        {
            if (!base.Set(path, value))
            {
                return false;
            }

            if (path == "Service.ServiceLife")
            {
                var today = DateTime.SpecifyKind(DateTime.Today, DateTimeKind.Utc);
                Properties["Service.LastDate"] = new MProperty { ValueDatetime = Timestamp.FromDateTime(today) };
                Properties["Service.NextDate"] = new MProperty { ValueDatetime = Timestamp.FromDateTime(today.AddDays(value.ValueInt32)) };
            }

            return true;
        }

        private IDictionary<string, byte[]> Run(string method, string comment)
        {
            switch (method)
            {
                case PistonForceMethod:
                    return PistonForceTest(method);
                default:
                    return new Dictionary<string, byte[]>();
            }
        }

        /// <summary>
        /// Measures the force of the drive named in the tool's input file; the test passes when it
        /// lies within the limits of the tool's limits file.
        /// </summary>
        private IDictionary<string, byte[]> PistonForceTest(string method)
        {
            var drive = ImportValue("LarsDDriveInputRecord", "drive_snr");
            if (drive == null || !PistonForces.TryGetValue(drive, out var force))
            {
                return new Dictionary<string, byte[]>();
            }

            var lower = decimal.Parse(ImportValue("LarsDDrivePistonForceTestLimitsRecord", "lower_limit_force") ?? "0", CultureInfo.InvariantCulture);
            var upper = decimal.Parse(ImportValue("LarsDDrivePistonForceTestLimitsRecord", "upper_limit_force") ?? "0", CultureInfo.InvariantCulture);
            var passed = force >= lower && force <= upper;
            return Result(method, "LarsDDrivePistonForceTestRecord", passed,
                Field("service_tool_snr", ImportValue("LarsDDriveInputRecord", "piston_force_tool_snr") ?? string.Empty),
                Element("ddrive", Field("connection", "eStatus_Passed"), Field("snr", drive)),
                Field("force", Number(force)), Field("force_unit", "eCommonUnit_Newton"),
                Field("upper_limit", Number(upper)), Field("upper_limit_unit", "eCommonUnit_Newton"),
                Field("lower_limit", Number(lower)), Field("lower_limit_unit", "eCommonUnit_Newton"));
        }

        /// <summary>
        /// The text of a field of a record in the files the tool sent to the import file system.
        /// </summary>
        private string ImportValue(string record, string field)
        {
            foreach (var file in Files[EFilesystem.KImport].Values)
            {
                var document = new XmlDocument();
                try
                {
                    document.Load(new MemoryStream(file));
                }
                catch (XmlException)
                {
                    continue;
                }

                foreach (XmlElement element in document.GetElementsByTagName(record))
                {
                    var value = element[field];
                    if (value != null)
                    {
                        return value.InnerText;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// The result file of a method run: one pdkdb record of the given type with the run's header
        /// fields, its overall status and further fields.
        /// </summary>
        private IDictionary<string, byte[]> Result(string method, string record, bool passed, params XmlElement[] fields)
        {
            var content = new List<XmlElement>
            {
                Field("method_id", method),
                Field("overall_status", passed ? "eStatus_Passed" : "eStatus_Failed"),
                Field("finished_date_time", XmlConvert.ToString(DateTime.UtcNow, XmlDateTimeSerializationMode.RoundtripKind)),
            };
            content.AddRange(fields);
            var file = Document.CreateElement("pdkdb");
            file.AppendChild(Element("resources", Element(record, content.ToArray())));
            var bytes = Encoding.UTF8.GetBytes(file.OuterXml);
            return new Dictionary<string, byte[]> { [string.Format(CultureInfo.InvariantCulture, "{0}_{1:D4}.xml", method, ++_resultFiles)] = bytes };
        }

        private XmlDocument Document { get; } = new XmlDocument();

        private XmlElement Field(string name, string text)
        {
            var element = Document.CreateElement(name);
            element.InnerText = text;
            return element;
        }

        private XmlElement Element(string name, params XmlElement[] children)
        {
            var element = Document.CreateElement(name);
            foreach (var child in children)
            {
                element.AppendChild(child);
            }

            return element;
        }

        private static string Number(decimal value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }
    }
}
