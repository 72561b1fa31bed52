/*
 * Turns the instrument's result files into verdicts, record column keys and customer report
 * tables, and rebuilds those tables from certificate XML. Most methods load the file with
 * PdkDbUtility.LoadPdkDb and branch on the runtime type of its first resource; Diagnosis and
 * HistoryExport files are judged only by their size. GetMeasurementResultsTables gets its verdict
 * from GetExecutorResultFromResultFile and then builds one table whose cells are formatted by
 * GetMergedValueAndUnitString and GetEnumStringName. Every verdict passes through the two private
 * GetExecutorResult overloads, where an unset status takes precedence over pass or fail. The class
 * holds no state.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Osmanthus;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Properties;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportFunctions.ReportHelper;
using PRIRONOR.Calralio.Style.Converter;
using PRIRONOR.Calralio.WorkflowBase.CustomerReportXmlGenerators.CertificateReport;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.CustomerReportXmlGenerators
{
    /// <summary>
    /// Reads the result files the instrument writes for its methods: the verdict of a test, its
    /// record columns and the tables of the reports. A table's key is the test followed by the
    /// workflow section, e.g. "BaselineFlatnessAsFound", which the certificate import looks for.
    /// </summary>
    public static class OsmanthusTableHelper
    {
        /// <summary>
        /// Section titles of the measured tests on the certificate.
        /// </summary>
        public static IReadOnlyDictionary<OsmanthusTest, string> MeasurementSectionTitle =>
            Enum.GetValues(typeof(OsmanthusTest)).Cast<OsmanthusTest>().ToDictionary(test => test, test => GetEnumStringName(test));

        /// <summary>
        /// The verdict of a result file: the overall status the instrument wrote (a csv export
        /// counts as passed once it holds data). A status the instrument left unset gives None.
        /// </summary>
        public static ExecutorResult GetExecutorResultFromResultFile(OsmanthusTest testType, string fullPath)
        {
            // These two tests are not loaded as PDK databases: any non-empty file passes and an
            // empty one fails. FileInfo.Length throws FileNotFoundException when the file does not
            // exist.
            if (testType == OsmanthusTest.Diagnosis || testType == OsmanthusTest.HistoryExport)
            {
                return new FileInfo(fullPath).Length > 0 ? ExecutorResult.Passed : ExecutorResult.Failed;
            }

            // The record type chosen here decides which status field gives the verdict.
            switch (PdkDbUtility.LoadPdkDb(fullPath).resources[0])
            {
                case MFBaselineFlatnessOutputRecord record:
                    return GetExecutorResult(record.main_results.overall_status);
                case MFPhotometricNoiseOutputRecord record:
                    return GetExecutorResult(record.main_results.overall_status);
                case MFPhotometricDriftOutputRecord record:
                    return GetExecutorResult(record.main_results.overall_status);
                case MFPhotometricAccuracyOutputRecord record:
                    return GetExecutorResult(record.main_results.overall_status);
                case MFStrayLightOutputRecord record:
                    return GetExecutorResult(record.main_results.overall_status);
                case MFWavelengthAccuracyOutputRecord record:
                    return GetExecutorResult(record.main_results.overall_status);
                // These two records carry overall_status directly instead of under main_results.
                case DarkcurrentResultsRecord record:
                    return GetExecutorResult(record.overall_status);
                case BaselineResultsRecord record:
                    return GetExecutorResult(record.overall_status);
                // Each service test has its own result enum, and its None member maps to an unset
                // verdict. For example, eLid_None gives None, eLid_Passed gives Passed and any
                // other value gives Failed.
                case ServiceOperationTest_LidRecord record:
                    return GetExecutorResult(record.Lid_sensor_test == ELidResult.eLid_Passed, record.Lid_sensor_test == ELidResult.eLid_None);
                case ServiceOperationTest_QrReaderRecord record:
                    return GetExecutorResult(record.QR_reader_test == EQrResult.eQr_Passed, record.QR_reader_test == EQrResult.eQr_None);
                case ServiceOperationTest_CuvetteRecord record:
                    return GetExecutorResult(record.Cuvette_holder_test == ECuveResult.eCuve_Passed, record.Cuvette_holder_test == ECuveResult.eCuve_None);
                case ServiceOperationTest_UsbARecord record:
                    return GetExecutorResult(record.USB_A_interface_test == EUsbaResult.eUsba_Passed, record.USB_A_interface_test == EUsbaResult.eUsba_None);
                case ServiceOperationTest_UsbBRecord record:
                    return GetExecutorResult(record.USB_B_interface_test == EUsbaResult.eUsba_Passed, record.USB_B_interface_test == EUsbaResult.eUsba_None);
                case ServiceOperationTest_InitRecord record:
                    // Passes only if all four steps are eInit_Pass. A single eInit_None makes the
                    // whole result None even when another step failed, because notSet is checked
                    // first. For example, Pass, Fail, None, Pass gives None.
                    var initResults = new[] { record.Filter_initialization, record.Wavelength_motor_initialization, record.Wavelength_calibration, record.Light_source_initialization };
                    return GetExecutorResult(initResults.All(x => x == EInitResult.eInit_Pass), initResults.Any(x => x == EInitResult.eInit_None));
                // Any other record type gives None, which GetResultText shows as not applicable.
                default:
                    return ExecutorResult.None;
            }
        }

        /// <summary>
        /// Translation keys of the record columns of a test.
        /// </summary>
        public static string[] GetResultsTableColumnsKeysForRecords(OsmanthusTest testType)
        {
            // The as-left variants share the columns of their base test. Every test not listed
            // here, photometric noise among them, gets the RMS layout of the default case.
            switch (testType)
            {
                case OsmanthusTest.BaselineFlatness:
                case OsmanthusTest.BaselineFlatnessAdditionalAsLeft:
                    return new[] { "Osmanthus:Wavelength", "Osmanthus:MaxDeviation", "Osmanthus:Limit", "Osmanthus:Result" };
                case OsmanthusTest.Straylight:
                    return new[] { "Osmanthus:Wavelength", "Osmanthus:StrayLight", "Osmanthus:Limit", "Osmanthus:Result" };
                case OsmanthusTest.WavelengthAccuracy:
                    return new[] { "Osmanthus:Reference", "Osmanthus:Wavelength", "Osmanthus:Deviation", "Osmanthus:Result" };
                case OsmanthusTest.PhotometricDrift:
                case OsmanthusTest.PhotometricDriftAdditionalAsLeft:
                    return new[] { "Osmanthus:Duration", "Osmanthus:PhotometricDrift", "Osmanthus:Limit", "Osmanthus:Result" };
                case OsmanthusTest.PhotometricAccuracy:
                case OsmanthusTest.PhotometricAccuracy1A:
                case OsmanthusTest.PhotometricAccuracy2A:
                    // The only layout with six columns, since reference and measured absorbance
                    // and the deviation each get their own column.
                    return new[] { "Osmanthus:Wavelength", "Osmanthus:RefAbsorbance", "Osmanthus:Measured", "Osmanthus:Deviation", "Osmanthus:Limit", "Osmanthus:Result" };
                default:
                    return new[] { "Osmanthus:Wavelength", "Osmanthus:Rms", "Osmanthus:Limit", "Osmanthus:Result" };
            }
        }

        /// <summary>
        /// The report tables of a result file, and its verdict.
        /// </summary>
        public static List<ICustomerReportItem> GetMeasurementResultsTables(OsmanthusTest testType, string resultFullPath, CertificateWorkflowSection workflowSection, out ExecutorResult result)
        {
            // Loads the file once for the verdict; the switch below loads it a second time to
            // build the table.
            result = GetExecutorResultFromResultFile(testType, resultFullPath);
            // Built from the enum member names, so renaming a test or section member changes the
            // key the certificate import has to match.
            string key = $"{testType}{workflowSection}";
            string title = GetEnumStringName(testType);
            // Computed once and shared by every branch that shows the overall verdict.
            string resultText = GetResultText(result);
            ICustomerReportItem table;

            // These exports get a single row that names the file without its folder and gives the
            // size-based verdict.
            if (testType == OsmanthusTest.Diagnosis || testType == OsmanthusTest.HistoryExport)
            {
                table = TableBuilder.createTable(key, title, OsmanthusText.ResultFile, OsmanthusText.Result);
                TableBuilder.addDataRowToTable((Table)table, "", "", Path.GetFileName(resultFullPath), resultText);
                return new List<ICustomerReportItem> { table };
            }

            switch (PdkDbUtility.LoadPdkDb(resultFullPath).resources[0])
            {
                // Baseline flatness has no single wavelength, so the label cell holds the fixed
                // 190 - 1000 range with the display name of the nm unit. The limit is prefixed
                // with ±.
                case MFBaselineFlatnessOutputRecord record:
                    table = TableBuilder.createTable(key, title, OsmanthusText.MaxDeviation, OsmanthusText.Limit, OsmanthusText.Result);
                    TableBuilder.addDataRowToTable((Table)table, "", $"190 - 1000 {GetEnumStringName(EOsmanthusCommonUnit.eCommonUnit_nm)}",
                        record.main_results.max_deviation.GetMergedValueAndUnitString(record.main_results.max_deviation_unit),
                        $"± {record.main_results.limit.GetMergedValueAndUnitString(record.main_results.limit_unit)}", resultText);
                    break;
                // Single-row tests put the test title in the label cell, followed by the measured
                // value, limit and verdict text.
                case MFPhotometricNoiseOutputRecord record:
                    table = TableBuilder.createTable(key, title, OsmanthusText.Wavelength, OsmanthusText.Rms, OsmanthusText.Limit, OsmanthusText.Result);
                    TableBuilder.addDataRowToTable((Table)table, "", title,
                        record.main_results.wavelength.GetMergedValueAndUnitString(record.main_results.wavelength_unit),
                        record.main_results.photometric_noise.GetMergedValueAndUnitString(record.main_results.photometric_noise_unit),
                        record.main_results.limit.GetMergedValueAndUnitString(record.main_results.limit_unit), resultText);
                    break;
                case MFPhotometricDriftOutputRecord record:
                    table = TableBuilder.createTable(key, title, OsmanthusText.Duration, OsmanthusText.PhotometricDrift, OsmanthusText.Limit, OsmanthusText.Result);
                    // The duration is joined to its unit's display name by hand. Unlike
                    // GetMergedValueAndUnitString, this never drops the unit.
                    TableBuilder.addDataRowToTable((Table)table, "", title,
                        $"{record.main_results.duration} {GetEnumStringName(record.main_results.duration_unit)}",
                        record.main_results.photometric_drift.GetMergedValueAndUnitString(record.main_results.photometric_drift_unit),
                        record.main_results.limit.GetMergedValueAndUnitString(record.main_results.limit_unit), resultText);
                    break;
                case MFStrayLightOutputRecord record:
                    table = TableBuilder.createTable(key, title, OsmanthusText.Wavelength, OsmanthusText.StrayLight, OsmanthusText.Limit, OsmanthusText.Result);
                    TableBuilder.addDataRowToTable((Table)table, "", title,
                        record.main_results.wavelength.GetMergedValueAndUnitString(record.main_results.wavelength_unit),
                        record.main_results.stray_light.GetMergedValueAndUnitString(record.main_results.stray_light_unit),
                        record.main_results.limit.GetMergedValueAndUnitString(record.main_results.limit_unit), resultText);
                    break;
                // One row per entry of output_list, labelled with its number (i + 1, so the first
                // row is number 1). A null list gives a table with its header and no rows. Each
                // row's result is that entry's own status, not the overall verdict.
                case MFWavelengthAccuracyOutputRecord record:
                    table = TableBuilder.createTable(key, title, OsmanthusText.Wavelength, OsmanthusText.Deviation, OsmanthusText.Result);
                    var wavelengths = record.main_results.output_list ?? new WavelengthAccuracyOutputRecord[0];
                    for (var i = 0; i < wavelengths.Length; i++)
                    {
                        TableBuilder.addDataRowToTable((Table)table, "", string.Format(OsmanthusText.WavelengthNumber, i + 1),
                            wavelengths[i].wavelength.GetMergedValueAndUnitString(wavelengths[i].wavelength_unit),
                            wavelengths[i].deviation.GetMergedValueAndUnitString(wavelengths[i].deviation_unit), GetEnumStringName(wavelengths[i].indiv_status));
                    }
                    break;
                // The wavelength is the row label, and the reference, measured and deviation
                // values share value_unit. The limit is added raw in parentheses; for example,
                // deviation 0.003 and limit 0.01 in absorbance give "0.003 A (± 0.01)".
                case MFPhotometricAccuracyOutputRecord record:
                    table = TableBuilder.createTable(key, title, OsmanthusText.RefAbsorbance, OsmanthusText.Measured, OsmanthusText.Deviation, OsmanthusText.Result);
                    foreach (var value in record.main_results.output_list ?? new PhotometricAccuracyOutputRecord[0])
                    {
                        TableBuilder.addDataRowToTable((Table)table, "", value.wavelength.GetMergedValueAndUnitString(value.wavelength_unit),
                            value.reference_value.GetMergedValueAndUnitString(value.value_unit), value.measured_value.GetMergedValueAndUnitString(value.value_unit),
                            $"{value.deviation.GetMergedValueAndUnitString(value.value_unit)} (± {value.limit})", GetEnumStringName(value.indiv_status));
                    }
                    break;
                // The three socket statuses go through the same builder that makes the
                // not-applicable USB A table.
                case ServiceOperationTest_UsbARecord record:
                    table = GetUsbAInterfaceResultsTable(key, title, GetEnumStringName(record.Front_USB_port), GetEnumStringName(record.Rear_USB_port_1), GetEnumStringName(record.Rear_USB_port_2));
                    break;
                case ServiceOperationTest_UsbBRecord record:
                    table = TableBuilder.createTable(key, title, OsmanthusText.UsbInterfaceTests, OsmanthusText.Result);
                    TableBuilder.addDataRowToTable((Table)table, "", "", OsmanthusText.PcSocketUsbBTest, GetEnumStringName(record.USB_B_interface_test));
                    break;
                // The lid, QR reader and cuvette tests share the analysis compartment header, and
                // each gives a single status row.
                case ServiceOperationTest_LidRecord record:
                    table = TableBuilder.createTable(key, title, OsmanthusText.AnalysisCompartmentTests, OsmanthusText.Result);
                    TableBuilder.addDataRowToTable((Table)table, "", "", OsmanthusText.LidSensorTest, GetEnumStringName(record.Lid_sensor_test));
                    break;
                case ServiceOperationTest_QrReaderRecord record:
                    table = TableBuilder.createTable(key, title, OsmanthusText.AnalysisCompartmentTests, OsmanthusText.Result);
                    TableBuilder.addDataRowToTable((Table)table, "", "", OsmanthusText.InternalBarcodeReaderTest, GetEnumStringName(record.QR_reader_test));
                    break;
                // Lists the three carousel statuses. The verdict comes from the separate
                // Cuvette_holder_test field.
                case ServiceOperationTest_CuvetteRecord record:
                    table = TableBuilder.createTable(key, title, OsmanthusText.AnalysisCompartmentTests, OsmanthusText.Result);
                    TableBuilder.addDataRowToTable((Table)table, "", "", OsmanthusText.CuvetteCarousel1016, GetEnumStringName(record.Cell_holder_10mm_and_16mm));
                    TableBuilder.addDataRowToTable((Table)table, "", "", OsmanthusText.CuvetteCarousel2030, GetEnumStringName(record.Cell_holder_20mm_and_30mm));
                    TableBuilder.addDataRowToTable((Table)table, "", "", OsmanthusText.CuvetteCarousel40501, GetEnumStringName(record.Cell_holder_40mm_50mm_1inch));
                    break;
                // Each initialization step gets its own row with its own status, while the verdict
                // combines all four.
                case ServiceOperationTest_InitRecord record:
                    table = TableBuilder.createTable(key, title, OsmanthusText.InitializationTests, OsmanthusText.Result);
                    TableBuilder.addDataRowToTable((Table)table, "", "", OsmanthusText.FilterInitialization, GetEnumStringName(record.Filter_initialization));
                    TableBuilder.addDataRowToTable((Table)table, "", "", OsmanthusText.WavelengthMotorInitialization, GetEnumStringName(record.Wavelength_motor_initialization));
                    TableBuilder.addDataRowToTable((Table)table, "", "", OsmanthusText.WavelengthCalibration, GetEnumStringName(record.Wavelength_calibration));
                    TableBuilder.addDataRowToTable((Table)table, "", "", OsmanthusText.LightSourceInitialization, GetEnumStringName(record.Light_source_initialization));
                    break;
                default:
                    // The adjustments report only their verdict.
                    table = TableBuilder.createTable(key, title, OsmanthusText.Adjustment, OsmanthusText.Result);
                    // DarkcurrentResultsRecord and BaselineResultsRecord arrive here with a
                    // verdict from their overall_status. Any other record type arrives with None
                    // and so shows not applicable.
                    TableBuilder.addDataRowToTable((Table)table, "", "", title, resultText);
                    break;
            }

            return new List<ICustomerReportItem> { table };
        }

        /// <summary>
        /// Rebuilds a results table of the certificate XML from its first row node: the table
        /// element's key, label and column labels, and one row per row element.
        /// </summary>
        public static ICustomerReportItem GetMeasurementResultsTable(OsmanthusTest testType, XmlNode rowNode)
        {
            // Works from any row, because the table is the row's parent. A null row, or a parent
            // without attributes such as the document node, returns null.
            XmlNode tableNode = rowNode?.ParentNode;
            if (tableNode?.Attributes == null)
            {
                return null;
            }

            var columnLabels = new List<string>();
            // Labels are read as Column1Label, Column2Label and so on, up to the first missing
            // number. For example, Column1Label and Column3Label alone give one column.
            for (var i = 1; tableNode.Attributes[$"Column{i}Label"] != null; i++)
            {
                columnLabels.Add(tableNode.Attributes[$"Column{i}Label"].Value);
            }

            // A missing Key falls back to the test name, and a missing Label to an empty string.
            var table = TableBuilder.createTable(tableNode.Attributes["Key"]?.Value ?? testType.ToString(), tableNode.Attributes["Label"]?.Value ?? "", columnLabels);
            foreach (XmlNode row in tableNode.ChildNodes)
            {
                // Text, whitespace and comment children have no attributes and are skipped. Every
                // element child becomes a row, whatever its name.
                if (row.Attributes == null)
                {
                    continue;
                }

                // One cell per column label, read from Column1, Column2 and so on, with a missing
                // cell written as an empty string. Each row therefore has as many cells as the
                // header, and Column attributes beyond that count are ignored.
                var cells = columnLabels.Select((label, i) => row.Attributes[$"Column{i + 1}"]?.Value ?? "").ToList();
                TableBuilder.addDataRowToTable((Table)table, row.Attributes["Key"]?.Value ?? "", row.Attributes["Label"]?.Value ?? "", cells);
            }

            return table;
        }

        /// <summary>
        /// The USB A sockets as not applicable, for a maintenance without a USB A test.
        /// </summary>
        public static ICustomerReportItem GetUsbAInterfaceNaResultsTable()
        {
            // The empty key reflects that this table comes from no result file, unlike the keyed
            // table built from a USB A record.
            return GetUsbAInterfaceResultsTable(string.Empty, OsmanthusText.UsbATitle, OsmanthusText.NA, OsmanthusText.NA, OsmanthusText.NA);
        }

        /// <summary>
        /// The description of the reference material file a test used, and its certified values.
        /// </summary>
        public static List<ICustomerReportItem> GetConfigFileDataTable(string fullPath)
        {
            // Reflection lets any record type with a description_record property supply the
            // description. Without the property, or when its value is null, the table keeps only
            // its header.
            var record = PdkDbUtility.LoadPdkDb(fullPath).resources[0];
            var description = (IServiceTool_DescriptionRecord)record.GetType().GetProperty("description_record")?.GetValue(record);
            // The table is keyed by the file name without its folder.
            var table = TableBuilder.createTable(Path.GetFileName(fullPath), OsmanthusText.ReferenceMaterial, OsmanthusText.Designation, OsmanthusText.CertifiedValue);
            if (description != null)
            {
                TableBuilder.addDataRowToTable((Table)table, "", "", OsmanthusText.FilterType, GetEnumStringName(description.filter_type));
                TableBuilder.addDataRowToTable((Table)table, "", "", OsmanthusText.ReferenceMaterialId, description.material_id);
                TableBuilder.addDataRowToTable((Table)table, "", "", OsmanthusText.Manufacturer, description.manufacturer);
                TableBuilder.addDataRowToTable((Table)table, "", "", OsmanthusText.FilterSerialNumber, description.serial_id);
                TableBuilder.addDataRowToTable((Table)table, "", "", OsmanthusText.CertificateId, description.certificate_id);
                // Dates use the current culture's short date pattern, while enum names are
                // converted with the invariant culture.
                TableBuilder.addDataRowToTable((Table)table, "", "", OsmanthusText.CertificationDate, description.certificate_date.ToString("d", CultureInfo.CurrentCulture));
                TableBuilder.addDataRowToTable((Table)table, "", "", OsmanthusText.CertificationExpiryDate, description.expired_date.ToString("d", CultureInfo.CurrentCulture));
            }

            return new List<ICustomerReportItem> { table };
        }

        public static string GetEnumStringName(Enum enumValue)
        {
            // Returns the Name of the member's display attribute through the converter. Units,
            // statuses and test titles are all formatted this way.
            return (string)new EnumToDisplayAttributeConverter().Convert(enumValue, enumValue.GetType(), "Name", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// E.g. 0.0021 with unit absorbance gives "0.0021 A"; no unit gives the number alone.
        /// </summary>
        public static string GetMergedValueAndUnitString(this decfloat value, EOsmanthusCommonUnit unit)
        {
            // The unit None is the only one dropped. Any other unit's display name follows the
            // number after one space.
            return unit == EOsmanthusCommonUnit.eCommonUnit_None ? value.ToString() : $"{value} {GetEnumStringName(unit)}";
        }

        private static ICustomerReportItem GetUsbAInterfaceResultsTable(string key, string title, string front, string rear1, string rear2)
        {
            // The rows always come in the order front, rear 1, rear 2, the same order as the
            // arguments.
            var table = TableBuilder.createTable(key, title, OsmanthusText.UsbInterfaceTests, OsmanthusText.Result);
            TableBuilder.addDataRowToTable((Table)table, "", "", OsmanthusText.FrontUsbSocket, front);
            TableBuilder.addDataRowToTable((Table)table, "", "", OsmanthusText.RearUsb1Socket, rear1);
            TableBuilder.addDataRowToTable((Table)table, "", "", OsmanthusText.RearUsb2Socket, rear2);
            return table;
        }

        private static string GetResultText(ExecutorResult result)
        {
            // Only Passed and Failed have their own texts. None, Skipped, Cancelled and any other
            // result show as not applicable.
            return result == ExecutorResult.Passed ? OsmanthusText.Passed : result == ExecutorResult.Failed ? OsmanthusText.Failed : OsmanthusText.NA;
        }

        private static ExecutorResult GetExecutorResult(EStatus status)
        {
            // eStatus_None gives None, only eStatus_Passed passes, and every other status fails.
            return GetExecutorResult(status == EStatus.eStatus_Passed, status == EStatus.eStatus_None);
        }

        private static ExecutorResult GetExecutorResult(bool passed, bool notSet)
        {
            // notSet is tested first, so an unset status gives None whatever passed says.
            return notSet ? ExecutorResult.None : passed ? ExecutorResult.Passed : ExecutorResult.Failed;
        }
    }
}
