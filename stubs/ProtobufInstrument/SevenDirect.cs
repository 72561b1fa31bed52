// Stands in for a SevenDirect meter in service mode: its serial number and service dates as properties,
// its measuring inputs (mV, NTC 30 kOhm and Pt1000 temperature, conductivity) with the calibration they
// have, its interface items, and the service methods the tool starts. A method measures the standards that
// the tool files it was sent (the certified values of a calibration kit) say are connected, judges each
// reading against the input's tolerance and writes its result as a pdkdb file; an adjustment corrects the
// input's calibration when the correction is within reach.
namespace ProtobufInstrument
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Text;
    using System.Xml;

    using Evteto;
    using Google.Protobuf.WellKnownTypes;

    public class SevenDirect : Instrument
    {
        public const string SerialNumberProperty = "Setup.Device.Serialnumber";
        public const string LastServiceDateProperty = "Service.LastDate";
        public const string NextServiceDateProperty = "Service.NextDate";

        private static readonly decimal[] MvPoints = { -1000m, 0m, 1000m };
        private static readonly string[] InterfaceItems =
            { "eInterfaceItem_Display", "eInterfaceItem_Touch_Panel", "eInterfaceItem_USB", "eInterfaceItem_uMix", "eInterfaceItem_Beep", "eInterfaceItem_OnOff" };

        private int _resultFiles;

        public SevenDirect(string model, string serialNumber, string firmware)
            : base(new MInstrumentInfo { InstrumentName = "SevenDirect", InstrumentFamily = "Seven", InstrumentType = model })
        {
            Info.Modules.Add(new MModuleInfo { ModuleId = 1, ModuleName = "Main", ModuleSerialNumber = serialNumber, ModuleVersionSw = firmware });
            Properties[SerialNumberProperty] = new MProperty { ValueString = serialNumber };
            Properties[LastServiceDateProperty] = new MProperty { ValueDatetime = Timestamp.FromDateTime(new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc)) };
            Properties[NextServiceDateProperty] = new MProperty { ValueDatetime = Timestamp.FromDateTime(new DateTime(2021, 1, 1, 0, 0, 0, DateTimeKind.Utc)) };
            MethodWork = Run;
        }

        /// <summary>
        /// The measuring inputs by name: mV, NTC, PT1000, Conductivity.
        /// </summary>
        public IDictionary<string, Input> Inputs { get; } = new Dictionary<string, Input>
        {
            ["mV"] = new Input(0.2m, 0m),
            ["NTC"] = new Input(0m, 0.005m),
            ["PT1000"] = new Input(0m, 0.002m),
            ["Conductivity"] = new Input(0m, 0.005m),
        };

        /// <summary>
        /// The interface items (e.g. eInterfaceItem_USB) that fail the interface test.
        /// </summary>
        public ISet<string> FailingInterfaceItems { get; } = new HashSet<string>();

        private IDictionary<string, byte[]> Run(string method, string comment)
        {
            var kit = ToolValues().ToList();
            switch (method)
            {
                case "SpHSDCalmV":
                    return Result(method, "MFCalibTestOutputRecord", "output_list", MvPoints.Select(mV => Test("mV", mV, mV, "eCommonUnit_mV")));
                case "SpHSDCalNTC":
                    return Result(method, "MFCalibTestOutputRecord", "output_list", Standards(kit, "NTC").Select(s => Test("NTC", s.Nominal, s.Certified, s.Unit)));
                case "SpHSDCalPt":
                    return Result(method, "MFCalibTestOutputRecord", "output_list", Standards(kit, "PT1000").Select(s => Test("PT1000", s.Nominal, s.Certified, s.Unit)));
                case "SpHSDCalConR":
                case "SpHSDUSPTest":
                    return Result(method, "MFCalibTestOutputRecord", "output_list", Standards(kit, "Conductivity").Select(s => Test("Conductivity", s.Nominal, s.Certified, s.Unit)));
                case "SpHSDCalConT":
                    return Result(method, "MFCalibTestOutputRecord", "output_list", Standards(kit, "NTC").Select(s => Test("NTC", s.Nominal, s.Certified, s.Unit)));
                case "SpHSDInputsTest":
                    var sensors = new List<XmlElement[]>
                    {
                        Sensor(Test("mV", 0m, 0m, "eCommonUnit_mV"), "eServiceTestType_PH", "eServiceTemperatureType_Auto"),
                        Sensor(Test("mV", 500m, 500m, "eCommonUnit_mV"), "eServiceTestType_PH", "eServiceTemperatureType_Auto"),
                        Sensor(Test("mV", 500m, 500m, "eCommonUnit_mV"), "eServiceTestType_HighImpedance", "eServiceTemperatureType_Auto"),
                    };
                    sensors.AddRange(Standards(kit, "NTC").Take(1).Select(s => Sensor(Test("NTC", s.Nominal, s.Certified, s.Unit), "eServiceTestType_PH", "eServiceTemperatureType_NTC30KOM")));
                    sensors.AddRange(Standards(kit, "PT1000").Take(1).Select(s => Sensor(Test("PT1000", s.Nominal, s.Certified, s.Unit), "eServiceTestType_PH", "eServiceTemperatureType_PT1000")));
                    return Result(method, "MFSensorTestOutputRecord", "output_list", sensors);
                case "SpHSDIntTest":
                    return Result(method, "MFInterfaceTestRecord", "result_list", InterfaceItems.Select(item => new[]
                    {
                        Field("test_item", item),
                        Field("test_result", FailingInterfaceItems.Contains(item) ? "eTestResult_Failed" : "eTestResult_Pass"),
                    }));
                case "SpHSDAdjmV":
                    return Adjust(method, "mV", MvPoints.Select(mV => new Standard(mV, mV, "eCommonUnit_mV")).ToList());
                case "SpHSDAdjNTC":
                    return Adjust(method, "NTC", Standards(kit, "NTC").ToList());
                case "SpHSDAdjPT":
                    return Adjust(method, "PT1000", Standards(kit, "PT1000").ToList());
                case "SpHSDAdjCond":
                    return AdjustConductivity(method, Standards(kit, "Conductivity").ToList(), Standards(kit, "NTC").ToList());
                default:
                    return new Dictionary<string, byte[]>();
            }
        }

        /// <summary>
        /// A reading of a standard against the input's tolerance, as the fields of a test output.
        /// </summary>
        private XmlElement[] Test(string input, decimal nominal, decimal certified, string unit)
        {
            var measured = Inputs[input].Read(certified);
            var tolerance = Inputs[input].Tolerance(certified);
            return Values(certified, nominal, measured, unit).Concat(new[]
            {
                Field("tolerance", Number(tolerance)),
                Field("tolerance_unit", unit),
                Field("result", XmlConvert.ToString(Math.Abs(measured - certified) <= tolerance)),
            }).ToArray();
        }

        private static XmlElement[] Sensor(XmlElement[] test, string testType, string temperatureType)
        {
            return test.Concat(new[] { Field("test_type", testType), Field("temperature_type", temperatureType) }).ToArray();
        }

        private static XmlElement[] Values(decimal theory, decimal applied, decimal measured, string unit)
        {
            return new[]
            {
                Field("theory_value", Number(theory)), Field("theory_unit", unit),
                Field("applied_value", Number(applied)), Field("applied_unit", unit),
                Field("measured_value", Number(measured)), Field("measured_unit", unit),
            };
        }

        /// <summary>
        /// A two-point adjustment between the lowest and the highest standard: the correction that
        /// maps the readings onto the certified values. Within reach it becomes the input's
        /// calibration; otherwise the input is left as it was and the adjustment fails.
        /// </summary>
        private IDictionary<string, byte[]> Adjust(string method, string input, IList<Standard> standards)
        {
            if (standards.Count < 2)
            {
                return new Dictionary<string, byte[]>();
            }

            var low = standards.OrderBy(s => s.Certified).First();
            var high = standards.OrderBy(s => s.Certified).Last();
            var (slope, offset, adjusted) = Inputs[input].Adjust(low.Certified, high.Certified);
            var rows = new[] { low, high }.Select(s => Values(s.Certified, s.Nominal, s.Certified * slope + offset, s.Unit)
                .Concat(new[] { Field("slope", Number(slope)), Field("offset", Number(offset)) }).ToArray());
            return Result(method, "MFAdjustpHOutputRecord", "output_list", rows, Field("result", XmlConvert.ToString(adjusted)));
        }

        private IDictionary<string, byte[]> AdjustConductivity(string method, IList<Standard> resistors, IList<Standard> temperatures)
        {
            if (resistors.Count < 2 || temperatures.Count < 2)
            {
                return new Dictionary<string, byte[]>();
            }

            var resistor = Inputs["Conductivity"].Adjust(resistors.Min(s => s.Certified), resistors.Max(s => s.Certified));
            var temperature = Inputs["NTC"].Adjust(temperatures.Min(s => s.Certified), temperatures.Max(s => s.Certified));
            XmlElement List(string name, decimal slope, decimal offset) =>
                Element(name, Element("AdjustCondOutputRecord", Field("slope", Number(slope)), Field("offset", Number(offset))));
            return Result(method, "MFAdjustCondOutputRecord", null, Enumerable.Empty<XmlElement[]>(),
                Field("adjust_tool", "Conductivity calibration kit"),
                Field("result", XmlConvert.ToString(resistor.Adjusted && temperature.Adjusted)),
                List("resis_output_list", resistor.Slope, resistor.Offset),
                List("temperature_output_list", temperature.Slope, temperature.Offset));
        }

        /// <summary>
        /// The result file of a method run: one pdkdb record of the given type with the run's header
        /// fields, the rows in the named list and further fields, carrying the pdkdb checksum.
        /// </summary>
        private IDictionary<string, byte[]> Result(string method, string record, string list, IEnumerable<XmlElement[]> rows, params XmlElement[] fields)
        {
            rows = rows.ToList();
            if (list != null && !rows.Any())
            {
                // Nothing to measure: the tool files certify no standard for this method.
                return new Dictionary<string, byte[]>();
            }

            var content = new List<XmlElement>
            {
                Field("user_name", ServiceUser ?? string.Empty),
                Field("method_id", method),
                Field("finished_date_time", XmlConvert.ToString(DateTime.UtcNow, XmlDateTimeSerializationMode.RoundtripKind)),
                Field("comment", string.Empty),
            };
            if (list != null)
            {
                // The rows are named after their record type: MFCalibTestOutputRecord holds CalibTestOutputRecord rows.
                content.Add(Element(list, rows.Select(row => Element(record.Substring(2), row)).ToArray()));
            }

            content.AddRange(fields);
            var file = Document.CreateElement("pdkdb");
            file.AppendChild(Element("resources", Element(record, content.ToArray())));
            Document.AppendChild(file);
            using (var sha = SHA256.Create())
            {
                var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(file.InnerXml));
                file.SetAttribute("checksum", string.Concat(hash.Select(b => b.ToString("x2"))));
            }

            var bytes = Encoding.UTF8.GetBytes(file.OuterXml);
            Document.RemoveAll();
            return new Dictionary<string, byte[]> { [string.Format(CultureInfo.InvariantCulture, "{0}_{1:D4}.xml", method, ++_resultFiles)] = bytes };
        }

        private XmlDocument Document { get; } = new XmlDocument();

        private static XmlElement Field(string name, string text)
        {
            var element = new XmlDocument().CreateElement(name);
            element.InnerText = text;
            return element;
        }

        private XmlElement Element(string name, params XmlElement[] children)
        {
            var element = Document.CreateElement(name);
            foreach (var child in children)
            {
                element.AppendChild(Document.ImportNode(child, true));
            }

            return element;
        }

        private static string Number(decimal value)
        {
            return Math.Round(value, 4).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The standards the tool files sent to the import file system certify, by the input they are
        /// for: the temperature resistors by their type, the conductivity kit's resistors as such.
        /// </summary>
        private IEnumerable<(string Input, Standard Standard)> ToolValues()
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

                foreach (XmlElement tool in document.GetElementsByTagName("ServiceToolRecord"))
                {
                    var conductivityKit = tool["tool_type"]?.InnerText == "eServiceTool_Resistance";
                    foreach (XmlElement value in tool.GetElementsByTagName("ServiceValuesRecord"))
                    {
                        var type = value["resistor_type"]?.InnerText;
                        var input = conductivityKit ? "Conductivity" : type == "eServiceTemperatureType_PT1000" ? "PT1000" : "NTC";
                        var unit = value["unit"]?.InnerText == "eServiceResistorUnit_Ohm" ? "eCommonUnit_Ohm"
                            : value["unit"]?.InnerText == "eServiceResistorUnit_MOhm" ? "eCommonUnit_MOhm" : "eCommonUnit_kOhm";
                        yield return (input, new Standard(Decimal(value["nominal_value"]), Decimal(value["certified_value"]), unit));
                    }
                }
            }
        }

        private static IEnumerable<Standard> Standards(IEnumerable<(string Input, Standard Standard)> kit, string input)
        {
            return kit.Where(value => value.Input == input).Select(value => value.Standard);
        }

        private static decimal Decimal(XmlElement element)
        {
            return decimal.Parse(element?.InnerText ?? "0", NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        public class Standard
        {
            public Standard(decimal nominal, decimal certified, string unit)
            {
                Nominal = nominal;
                Certified = certified;
                Unit = unit;
            }

            public decimal Nominal { get; }

            public decimal Certified { get; }

            public string Unit { get; }
        }

        /// <summary>
        /// A measuring input: it reads a value x as x * (1 + Gain) + Offset, and a reading is within
        /// tolerance when it is off by at most Absolute + Relative * |x|. An adjustment can correct a
        /// gain error of up to MaxGainError.
        /// </summary>
        public class Input
        {
            public Input(decimal absolute, decimal relative)
            {
                Absolute = absolute;
                Relative = relative;
            }

            public decimal Absolute { get; }

            public decimal Relative { get; }

            public decimal Gain { get; set; }

            public decimal Offset { get; set; }

            public decimal MaxGainError { get; set; } = 0.05m;

            public decimal Read(decimal value) => value * (1 + Gain) + Offset;

            public decimal Tolerance(decimal value) => Absolute + Relative * Math.Abs(value);

            public (decimal Slope, decimal Offset, bool Adjusted) Adjust(decimal low, decimal high)
            {
                var slope = (high - low) / (Read(high) - Read(low));
                var offset = low - slope * Read(low);
                var adjusted = Math.Abs(Gain) <= MaxGainError;
                if (adjusted)
                {
                    Gain = 0;
                    Offset = 0;
                }

                return (slope, offset, adjusted);
            }
        }
    }
}
