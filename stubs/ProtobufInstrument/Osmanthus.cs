// Stands in for an Osmanthus UV/VIS spectrophotometer in service mode: its identity, initialization states,
// lamp usage, service dates and what its home screen shows (lid, barcode, holder and filter position, wavelength,
// energies) as properties, what its optics measure (photometric noise, drift, baseline
// flatness, stray light, wavelength and photometric error, dark current) and the state of its parts (lid sensor,
// barcode reader, cuvette holders, USB sockets). A service method measures with that state, against the
// certified values of the reference material file the tool sent to the import file system, judges each value
// against its limit and writes its result as a pdkdb file (csv for the diagnosis and the history export). A
// baseline adjustment corrects the baseline; a method the instrument does not know writes no result.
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
    using System.Xml.Linq;

    using Evteto;

    public class Osmanthus : Instrument
    {
        public const string SerialNumberProperty = "Setup.Device.InstrumentSNR";
        public const string ModelTypeProperty = "Setup.Device.InstrumentType";
        public const string LampUsageProperty = "Setup.Device.LampUsage";
        public const string OpticalUnitProperty = "Setup.Device.OpticalUnitSNR";
        public const string LastServiceDateProperty = "Service.LastServiceDate";
        public const string NextServiceDateProperty = "Service.NextServiceDate";

        private static readonly string[] InitializationProperties =
        {
            "Setup.Device.FilterInitialization", "Setup.Device.GratingInitialization", "Setup.Device.WavelengthCalibration", "Setup.Device.LightSourceInitialization"
        };

        private int _resultFiles;

        public Osmanthus(string model, string serialNumber, string firmware)
            : base(new MInstrumentInfo { InstrumentName = "Osmanthus", InstrumentFamily = "UV/VIS", InstrumentType = model })
        {
            Info.Modules.Add(new MModuleInfo { ModuleId = 1, ModuleName = "Main", ModuleSerialNumber = serialNumber, ModuleVersionSw = firmware });
            Properties[SerialNumberProperty] = new MProperty { ValueString = serialNumber };
            Properties[ModelTypeProperty] = new MProperty { ValueString = model };
            Properties[LampUsageProperty] = new MProperty { ValueInt32 = 1200 };
            Properties[OpticalUnitProperty] = new MProperty { ValueString = "OU00000001" };
            Properties[LastServiceDateProperty] = new MProperty { ValueString = "2020-01-01 00:00:00" };
            Properties[NextServiceDateProperty] = new MProperty { ValueString = "2021-01-01 00:00:00" };
            Properties["Setup.Device.LidStatus"] = new MProperty { ValueInt32 = 0 };
            Properties["Setup.Device.Barcode"] = new MProperty { ValueInt32 = 1 };
            Properties["Setup.Device.SampleHolderPosition"] = new MProperty { ValueString = "1" };
            Properties["Setup.Device.FilterPosition"] = new MProperty { ValueInt32 = 1 };
            Properties["Setup.Device.CurrentWavelength"] = new MProperty { ValueString = "500" };
            Properties["Setup.Device.CurrentSampleEnergy"] = new MProperty { ValueInt32 = 1000 };
            Properties["Setup.Device.CurrentReferenceEnergy"] = new MProperty { ValueInt32 = 1000 };
            foreach (var property in InitializationProperties)
            {
                Properties[property] = new MProperty { ValueInt32 = 1 };
            }

            MethodWork = Run;
        }

        /// <summary>
        /// The RMS noise of the absorbance, in A.
        /// </summary>
        public decimal Noise { get; set; } = 0.0001m;

        /// <summary>
        /// The change of the absorbance over the drift test, in A/h.
        /// </summary>
        public decimal Drift { get; set; } = 0.0002m;

        /// <summary>
        /// The largest deviation of the baseline from zero, in A; the baseline adjustment brings it to zero.
        /// </summary>
        public decimal BaselineDeviation { get; set; } = 0.0010m;

        /// <summary>
        /// The dark current the detector gives at the lowest gain with the light shut off, in counts; it grows with the
        /// gain.
        /// </summary>
        public decimal DarkCurrent { get; set; } = 0.5m;

        /// <summary>
        /// The stray light, in %T.
        /// </summary>
        public decimal StrayLight { get; set; } = 0.05m;

        /// <summary>
        /// How far the wavelengths the instrument finds lie from the true ones, in nm.
        /// </summary>
        public decimal WavelengthError { get; set; } = 0.3m;

        /// <summary>
        /// How far the absorbance the instrument measures lies from the true one, in A.
        /// </summary>
        public decimal AbsorbanceError { get; set; } = 0.002m;

        /// <summary>
        /// The parts that fail their test: Lid, BarcodeReader, CuvetteHolder, FrontUsb, RearUsb1, RearUsb2, UsbB,
        /// and the initializations Filter, WavelengthMotor, WavelengthCalibration, LightSource.
        /// </summary>
        public ISet<string> FailingParts { get; } = new HashSet<string>();

        /// <summary>
        /// The service events the history export lists.
        /// </summary>
        public IList<string> History { get; } = new List<string> { "Lamp on", "Self test passed" };

        public static decimal NoiseLimit => 0.0005m;

        public static decimal DriftLimit => 0.0005m;

        public static decimal BaselineLimit => 0.0030m;

        public static decimal DarkCurrentLimit => 5.0m;

        public static decimal WavelengthTolerance => 1.0m;

        public static decimal AbsorbanceTolerance => 0.010m;

        private IDictionary<string, byte[]> Run(string method, string comment)
        {
            switch (method)
            {
                case "SANUVEPPTPN":
                    return Result(method, Output("MFPhotometricNoiseOutputRecord", Main(
                        Field("duration", "60"), Field("duration_unit", "eCommonUnit_Second"),
                        Field("wavelength", "500"), Field("wavelength_unit", "eCommonUnit_nm"),
                        Field("photometric_noise", Number(Noise)), Field("photometric_noise_unit", "eCommonUnit_absorbance"),
                        Field("limit", Number(NoiseLimit)), Field("limit_unit", "eCommonUnit_absorbance"),
                        Status(Noise <= NoiseLimit))));
                case "SANUVEPPTPD":
                    return Result(method, Output("MFPhotometricDriftOutputRecord", Main(
                        Field("photometric_drift", Number(Drift)), Field("photometric_drift_unit", "eCommonUnit_absorbance"),
                        Field("duration", "1800"), Field("duration_unit", "eCommonUnit_Second"),
                        Field("limit", Number(DriftLimit)), Field("limit_unit", "eCommonUnit_absorbance"),
                        Status(Drift <= DriftLimit))));
                case "SANUVEPPTBF":
                    return Result(method, Output("MFBaselineFlatnessOutputRecord", Main(
                        Field("max_deviation", Number(BaselineDeviation)), Field("max_deviation_unit", "eCommonUnit_absorbance"),
                        Field("limit", Number(BaselineLimit)), Field("limit_unit", "eCommonUnit_absorbance"),
                        Status(BaselineDeviation <= BaselineLimit))));
                case "SANUVEPPTSL":
                    var strayLightFilter = ReferenceValues("ReferenceStrayLigthRecord").FirstOrDefault();
                    if (strayLightFilter == null)
                    {
                        return null;
                    }

                    var strayLightLimit = Decimal(strayLightFilter.Element("limit"));
                    return Result(method, Output("MFStrayLightOutputRecord", Main(
                        Field("wavelength", strayLightFilter.Element("wavelength")?.Value), Field("wavelength_unit", "eCommonUnit_nm"),
                        Field("stray_light", Number(StrayLight)), Field("stray_light_unit", "eCommonUnit_transmittance"),
                        Field("limit", Number(strayLightLimit)), Field("limit_unit", "eCommonUnit_transmittance"),
                        Status(StrayLight <= strayLightLimit))));
                case "SANUVEPPTWA":
                    var wavelengths = ReferenceValues("ReferenceWavelengthAccuracyRecord").Take(1)
                        .SelectMany(filter => filter.Element("reference_values")?.Elements() ?? Enumerable.Empty<XElement>()).ToList();
                    if (wavelengths.Count == 0)
                    {
                        return null;
                    }

                    var wavelengthsPassed = Math.Abs(WavelengthError) <= WavelengthTolerance;
                    return Result(method, Output("MFWavelengthAccuracyOutputRecord", Main(
                        new XElement("output_list", wavelengths.Select(certified => new XElement("WavelengthAccuracyOutputRecord",
                            Field("wavelength", Number(Decimal(certified) + WavelengthError)), Field("wavelength_unit", "eCommonUnit_nm"),
                            Field("deviation", Number(WavelengthError)), Field("deviation_unit", "eCommonUnit_nm"),
                            Field("indiv_status", wavelengthsPassed ? "eStatus_Passed" : "eStatus_Failed")))),
                        Status(wavelengthsPassed))));
                case "SANUVEPPTPA":
                    var absorbances = ReferenceValues("ReferencePhotometricAccuracyRecord").Take(1)
                        .SelectMany(filter => filter.Descendants("ReferencePhotometricAccuracyValuesRecord")).ToList();
                    if (absorbances.Count == 0)
                    {
                        return null;
                    }

                    var absorbancePassed = Math.Abs(AbsorbanceError) <= AbsorbanceTolerance;
                    return Result(method, Output("MFPhotometricAccuracyOutputRecord", Main(
                        new XElement("output_list", absorbances.Select(certified => new XElement("PhotometricAccuracyOutputRecord",
                            Field("wavelength", certified.Element("wavelength")?.Value), Field("wavelength_unit", "eCommonUnit_nm"),
                            Field("reference_value", certified.Element("absorbance")?.Value),
                            Field("measured_value", Number(Decimal(certified.Element("absorbance")) + AbsorbanceError)),
                            Field("deviation", Number(AbsorbanceError)), Field("limit", Number(AbsorbanceTolerance)),
                            Field("value_unit", "eCommonUnit_absorbance"), Field("indiv_status", absorbancePassed ? "eStatus_Passed" : "eStatus_Failed")))),
                        Status(absorbancePassed))));
                case "SANUVEPOTLid":
                    return Result(method, new XElement("ServiceOperationTest_LidRecord",
                        Field("Lid_sensor_test", Passes("Lid") ? "eLid_Passed" : "eLid_Failed_CloseNotDet")));
                case "SANUVEPOTBCR":
                    return Result(method, new XElement("ServiceOperationTest_QrReaderRecord",
                        Field("QR_reader_test", Passes("BarcodeReader") ? "eQr_Passed" : "eQr_Failed_QrNotDet")));
                case "SANUVEPOTHol":
                    var holder = Passes("CuvetteHolder") ? "eCuve_Passed" : "eCuve_Failed";
                    return Result(method, new XElement("ServiceOperationTest_CuvetteRecord",
                        new[] { "Cuvette_holder_test", "Cell_holder_10mm_and_16mm", "Result_10mm_1", "Result_10mm_2", "Result_16mm", "Cell_holder_20mm_and_30mm",
                                "Result_20mm", "Result_30mm", "Cell_holder_40mm_50mm_1inch", "Result_40mm", "Result_50mm", "Result_1inch" }
                            .Select(name => Field(name, holder))));
                case "SANUVEPOTIni":
                    return Result(method, new XElement("ServiceOperationTest_InitRecord",
                        new[] { "Filter", "WavelengthMotor", "WavelengthCalibration", "LightSource" }
                            .Zip(new[] { "Filter_initialization", "Wavelength_motor_initialization", "Wavelength_calibration", "Light_source_initialization" },
                                (part, name) => Field(name, Passes(part) ? "eInit_Pass" : "eInit_Failed"))));
                case "SANUVEPOTUSA":
                    var sockets = new[] { "FrontUsb", "RearUsb1", "RearUsb2" };
                    return Result(method, new XElement("ServiceOperationTest_UsbARecord",
                        Field("USB_A_interface_test", sockets.All(Passes) ? "eUsba_Passed" : "eUsba_Failed"),
                        sockets.Zip(new[] { "Front_USB_port", "Rear_USB_port_1", "Rear_USB_port_2" },
                            (socket, name) => Field(name, Passes(socket) ? "eUsba_Passed" : "eUsba_Failed_NotRecog"))));
                case "SANUVEPOTUSB":
                    return Result(method, new XElement("ServiceOperationTest_UsbBRecord",
                        Field("USB_B_interface_test", Passes("UsbB") ? "eUsba_Passed" : "eUsba_Failed")));
                case "SANUVEPAdjDC":
                    // The dark current measured at each of the four gains; the adjustment takes it only within the limit.
                    var darkCurrents = Enumerable.Range(1, 4).Select(gain => DarkCurrent * gain).ToList();
                    return Result(method, new XElement("DarkcurrentResultsRecord", Status(darkCurrents.All(value => value <= DarkCurrentLimit)),
                        new XElement("darkcurrent_values", darkCurrents.Select(value => Field("ArrayOfString", Number(value))))));
                case "SANUVEPAdjBL":
                    BaselineDeviation = 0;
                    return Result(method, new XElement("BaselineResultsRecord", Status(true)));
                case "SANUVEPOTDia":
                    var diagnosis = ReferenceValues("ReferenceDiagnosisRecord").FirstOrDefault(record => record.Element("diagType")?.Value != "eDiagType_None");
                    return diagnosis == null ? null : Csv(method, "Wavelength,Sample energy,Reference energy",
                        $"{diagnosis.Element("diagWavelength")?.Value},{Number(1000m - 1000m * StrayLight / 100)},1000");
                case "SANUVEPOTHis":
                    return Csv(method, "No,Event", History.Select((entry, i) => $"{i + 1},{entry}").ToArray());
                default:
                    return null;
            }
        }

        private bool Passes(string part) => !FailingParts.Contains(part);

        /// <summary>
        /// The records of that type in the reference material files the tool sent.
        /// </summary>
        private IEnumerable<XElement> ReferenceValues(string record)
        {
            foreach (var file in Files[EFilesystem.KImport].Values)
            {
                XDocument document;
                try
                {
                    document = XDocument.Load(new MemoryStream(file));
                }
                catch (XmlException)
                {
                    continue;
                }

                foreach (var value in document.Descendants(record))
                {
                    yield return value;
                }
            }
        }

        private static XElement Output(string record, XElement main) => new XElement(record, main);

        private static XElement Main(params object[] fields) => new XElement("main_results", fields);

        private static XElement Status(bool passed) => Field("overall_status", passed ? "eStatus_Passed" : "eStatus_Failed");

        private static XElement Field(string name, string text) => new XElement(name, text ?? string.Empty);

        private static string Number(decimal value) => Math.Round(value, 4).ToString(CultureInfo.InvariantCulture);

        private static decimal Decimal(XElement element) => decimal.Parse(element?.Value ?? "0", NumberStyles.Float, CultureInfo.InvariantCulture);

        /// <summary>
        /// The result file of a method run: one pdkdb record, carrying the pdkdb checksum (SHA-256 of the root's
        /// content).
        /// </summary>
        private IDictionary<string, byte[]> Result(string method, XElement record)
        {
            var root = new XElement("pdkdb", new XElement("resources", record));
            var content = string.Concat(root.Nodes().Select(node => node.ToString(SaveOptions.DisableFormatting)));
            using (var sha = SHA256.Create())
            {
                root.SetAttributeValue("checksum", string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(content)).Select(b => b.ToString("x2"))));
            }

            return File(method, "xml", root.ToString(SaveOptions.DisableFormatting));
        }

        private IDictionary<string, byte[]> Csv(string method, string header, params string[] rows)
        {
            return File(method, "csv", string.Join("\n", new[] { header }.Concat(rows)) + "\n");
        }

        private IDictionary<string, byte[]> File(string method, string extension, string content)
        {
            return new Dictionary<string, byte[]>
            {
                [string.Format(CultureInfo.InvariantCulture, "{0}_{1:D4}.{2}", method, ++_resultFiles, extension)] = Encoding.UTF8.GetBytes(content)
            };
        }
    }
}
