// Stands in for a Cellula cell counter in service mode: its identity, software versions, service dates, memory and
// usage counters as properties, the state of its parts (battery, fan, microscope sensor, light source, USB-C port,
// WiFi module, RFID reader, adapter, sample carrier, sensor cleanliness) and the PVK test slide in its slot. A
// check method judges its part (the memory check: the free memory against a fifth of the total) and writes a
// pdkdb result record; the slide method counts the slide's cells six times, judges each count against the slide's
// reference concentration and tolerance and writes one result file per repetition with the slide's RFID data.
// It notifies a running method while it runs, as the tool waits for that before it reads the results; a method
// it does not know writes no result.
namespace ProtobufInstrument
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using System.Xml;

    using Evteto;
    using Google.Protobuf.WellKnownTypes;

    public class Cellula : Instrument
    {
        public const string SerialNumberProperty = "Setup.Device.InstrumentSNR";
        public const string LastServiceDateProperty = "Service.LastServiceDate";
        public const string NextServiceDateProperty = "Service.NextServiceDate";
        public const string FreeMemoryProperty = "Setup.Device.FreeMemory";
        public const string TotalMemoryProperty = "Setup.Device.TotalMemory";
        public const string SlideMethod = "SANCACDPVKSlide";
        public const int Repetitions = 6;

        /// <summary>
        /// The check methods by the part each judges.
        /// </summary>
        private static readonly Dictionary<string, string> CheckedParts = new Dictionary<string, string>
        {
            ["SANCACDDiaBat"] = "Battery",
            ["SANCACDDiaFan"] = "Fan",
            ["SANCACDDiaMSCh"] = "MicroscopeSensor",
            ["SANCACDDiaLS"] = "LightSource",
            ["SANCACDFunUSB"] = "UsbC",
            ["SANCACDFunWIFI"] = "WiFi",
            ["SANCACDFunRFID"] = "Rfid",
            ["SANCACDFunAdD"] = "Adapter",
            ["SANCACDFunSCD"] = "SampleCarrier",
            ["SANCACDDiaMSCl"] = "SensorCleanliness",
        };

        private int _resultFiles;

        public Cellula(string model, string serialNumber, string platformVersion)
            : base(new MInstrumentInfo { InstrumentName = "Cellula", InstrumentFamily = "CellCounter", InstrumentType = model })
        {
            Info.Modules.Add(new MModuleInfo { ModuleId = 1, ModuleName = "CytoDirect", ModuleSerialNumber = serialNumber, ModuleVersionSw = platformVersion, ModuleVersionHw = "HW 1.0" });
            Properties[SerialNumberProperty] = new MProperty { ValueString = serialNumber };
            Properties["Setup.Device.InstrumentType"] = new MProperty { ValueString = model };
            Properties["Setup.Device.SWPlatform"] = new MProperty { ValueString = platformVersion };
            Properties["Setup.Device.SWApplicationCC"] = new MProperty { ValueString = "1.2.0" };
            Properties["Setup.Device.SWApplicationCCV"] = new MProperty { ValueString = "1.3.0" };
            Properties["Setup.Device.SWAlgorithmCC"] = new MProperty { ValueString = "4.0.1" };
            Properties["Setup.Device.SWAlgorithmCCV"] = new MProperty { ValueString = "4.1.0" };
            Properties[LastServiceDateProperty] = new MProperty { ValueDatetime = Timestamp.FromDateTime(new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc)) };
            Properties[NextServiceDateProperty] = new MProperty { ValueDatetime = Timestamp.FromDateTime(new DateTime(2021, 1, 1, 0, 0, 0, DateTimeKind.Utc)) };
            Properties["Service.ServiceLife"] = new MProperty { ValueInt32 = 365 };
            Properties[FreeMemoryProperty] = new MProperty { ValueInt32 = 3000 };
            Properties[TotalMemoryProperty] = new MProperty { ValueInt32 = 8000 };
            foreach (var counter in new[] { "TotalNumberMeasurements", "TotalWorkingTimeDevice", "TotalWorkingTimeBattery", "TotalNumberFullChargingCycles", "NumberMeasurementsStored" })
            {
                Properties["Setup.Device." + counter] = new MProperty { ValueInt32 = 0 };
            }

            RunningNotificationInterval = 100;
            MethodWork = Run;
        }

        /// <summary>
        /// The parts that do not work (see CheckedParts), e.g. "Fan".
        /// </summary>
        public ISet<string> FaultyParts { get; } = new HashSet<string>();

        /// <summary>
        /// The PVK test slide in the slot, or null.
        /// </summary>
        public PvkSlide Slide { get; set; }

        /// <summary>
        /// By how many percent the instrument's cell counts lie above the true concentration.
        /// </summary>
        public double CountingDeviation { get; set; }

        private IDictionary<string, byte[]> Run(string method, string comment)
        {
            if (method == "SANCACDDiaMem")
            {
                return Result(method, Properties[FreeMemoryProperty].ValueInt32 * 5 > Properties[TotalMemoryProperty].ValueInt32);
            }

            if (CheckedParts.TryGetValue(method, out var part))
            {
                return Result(method, !FaultyParts.Contains(part));
            }

            return method == SlideMethod && Slide != null ? SlideTest() : new Dictionary<string, byte[]>();
        }

        /// <summary>
        /// The result file of a check: one pdkdb record with the method, its overall status and its end.
        /// </summary>
        private IDictionary<string, byte[]> Result(string method, bool passed)
        {
            var xml = "<pdkdb><resources><CellulaResultRecord>"
                      + $"<method_id>{method}</method_id>"
                      + $"<overall_status>{(passed ? "eStatus_Passed" : "eStatus_Failed")}</overall_status>"
                      + $"<finished_date_time>{XmlConvert.ToString(DateTime.UtcNow, XmlDateTimeSerializationMode.RoundtripKind)}</finished_date_time>"
                      + "</CellulaResultRecord></resources></pdkdb>";
            return new Dictionary<string, byte[]> { [string.Format(CultureInfo.InvariantCulture, "{0}_{1:D4}.xml", method, ++_resultFiles)] = Encoding.UTF8.GetBytes(xml) };
        }

        /// <summary>
        /// Six counts of the slide; each passes when it differs from the slide's reference concentration by no
        /// more than the slide's tolerance (in percent).
        /// </summary>
        private IDictionary<string, byte[]> SlideTest()
        {
            var files = new Dictionary<string, byte[]>();
            for (int i = 0; i < Repetitions; i++)
            {
                var count = Slide.ReferenceConcentration * (1 + (CountingDeviation + (i - 2.5) * 0.2) / 100);
                var difference = (count - Slide.ReferenceConcentration) / Slide.ReferenceConcentration * 100;
                var passed = Math.Abs(difference) <= Slide.Tolerance;
                var details = new Dictionary<string, object>
                {
                    ["test_name"] = Slide.TestName,
                    ["SERIAL_NUMBER"] = Slide.SerialNumber,
                    ["LOT_NUMBER"] = Slide.LotNumber,
                    ["NOMINAL_REFERENCE_CONCENTRATION"] = Slide.ReferenceConcentration / 1000,
                    ["REFERENCE_CONCENTRATION"] = Slide.ReferenceConcentration,
                    ["RFID_TOLERANCE"] = Slide.Tolerance,
                    ["TOTAL"] = count,
                    ["DIFFERENCE_CONCENTRATION"] = difference,
                    ["TOLERANCE"] = Slide.Tolerance,
                    ["TIMESTAMP_COMPLETE"] = XmlConvert.ToString(DateTime.UtcNow, XmlDateTimeSerializationMode.RoundtripKind),
                    ["APP_ALGO_VERSION"] = Properties["Setup.Device.SWAlgorithmCC"].ValueString,
                    ["APP_VERSION"] = Properties["Setup.Device.SWApplicationCC"].ValueString,
                    ["DEVICE_HARDWARE_VERSION"] = Info.Modules[0].ModuleVersionHw,
                    ["DEVICE_SERIAL_NUMBER"] = Properties[SerialNumberProperty].ValueString,
                    ["PLATFORM_VERSION"] = Properties["Setup.Device.SWPlatform"].ValueString,
                    ["PVK"] = new Dictionary<string, object> { ["EXPIRY_DATE"] = new Dictionary<string, object> { ["YEAR"] = Slide.ExpiryYear, ["MONTH"] = Slide.ExpiryMonth } },
                };
                var document = new XmlDocument();
                var payloads = document.CreateElement("param-list");
                foreach (var payload in new[] { Json(new Dictionary<string, object> { ["repetition"] = i + 1 }), Json(new Dictionary<string, object> { ["test"] = new Dictionary<string, object> { ["test_name"] = Slide.TestName } }), Json(new Dictionary<string, object> { ["slide"] = details }) })
                {
                    payloads.AppendChild(Element(document, "param", payload));
                }

                var status = Element(document, "param", passed ? "1" : "0");
                status.SetAttribute("name", "overall_status");
                var pvk = Element(document, "param", null);
                pvk.SetAttribute("name", "pvk");
                pvk.AppendChild(document.CreateElement("item")).AppendChild(document.CreateElement("record")).AppendChild(payloads);
                var parameters = document.CreateElement("param-list");
                parameters.AppendChild(status);
                parameters.AppendChild(pvk);
                document.AppendChild(document.CreateElement("pdk-db")).AppendChild(document.CreateElement("resources")).AppendChild(document.CreateElement("record")).AppendChild(parameters);
                files[$"{SlideMethod}_{i}.xml"] = Encoding.UTF8.GetBytes(document.OuterXml);
            }

            return files;
        }

        private static XmlElement Element(XmlDocument document, string name, string text)
        {
            var element = document.CreateElement(name);
            if (text != null)
            {
                element.InnerText = text;
            }

            return element;
        }

        /// <summary>
        /// A JSON object of strings, numbers and nested objects.
        /// </summary>
        private static string Json(IDictionary<string, object> value)
        {
            return "{" + string.Join(",", value.Select(pair => "\"" + pair.Key + "\":" + JsonValue(pair.Value))) + "}";
        }

        private static string JsonValue(object value)
        {
            switch (value)
            {
                case IDictionary<string, object> nested:
                    return Json(nested);
                case string text:
                    return "\"" + text.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
                default:
                    return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// A PVK test slide with the data its RFID tag carries.
        /// </summary>
        public class PvkSlide
        {
            public string TestName { get; set; }

            public string SerialNumber { get; set; }

            public string LotNumber { get; set; }

            public int ExpiryYear { get; set; }

            public int ExpiryMonth { get; set; }

            /// <summary>
            /// In cells/mL.
            /// </summary>
            public double ReferenceConcentration { get; set; }

            /// <summary>
            /// In percent.
            /// </summary>
            public double Tolerance { get; set; }
        }
    }
}
